/*
 * Shows and hides the quit-confirmation panel through its CanvasGroup and animator. While the
 * panel is open it sets exitPanelOpen on the level selection, and it quits the application on
 * request.
 */
using UnityEngine;

public class Menu_UI_Window_Exit : MonoBehaviour
{
    private CanvasGroup canvasGroup;
    private Animator animator;

    private SavingScript savingScript;

    private void Awake()
    {
        animator = GetComponent<Animator>();
        canvasGroup = GetComponent<CanvasGroup>();
    }

    private void Start()
    {
        savingScript = SavingScript.instance;
    }

    public void ShowWindow()
    {
        FindObjectOfType<Menu_LvlSelection>().exitPanelOpen = true;
        canvasGroup.alpha = 1f;
        canvasGroup.interactable = true;
        canvasGroup.blocksRaycasts = true;
        animator.Play("StoreShow");

        // Cancels any UnactivePanel still pending from a recent ExitWindow, which would otherwise
        // blank the panel 0.8 s after it reopened.
        CancelInvoke();
    }

    public void ExitWindow()
    {
        FindObjectOfType<Menu_LvlSelection>().exitPanelOpen = false;
        animator.Play("StoreHide");
        // The delay lets the hide animation play before the panel stops drawing and taking input.
        Invoke("UnactivePanel", 0.8f);
    }

    private void UnactivePanel()
    {
        canvasGroup.alpha = 0f;
        canvasGroup.interactable = false;
        canvasGroup.blocksRaycasts = false;
    }

    public void ExitApp()
    {
        Application.Quit();
    }
}
