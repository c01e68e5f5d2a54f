/*
 * Decides at scene start whether to ask for a store rating, and handles the prompt's buttons. The
 * first prompt needs three things: no rating yet, at least five completed levels and no earlier
 * cancel. After a cancel, the prompt reappears only when completedLvls is exactly one of the
 * listed milestones. Rating sets gameRated, saves, closes the prompt and opens the store page.
 */
using UnityEngine;

public class Menu_UI_Window_Rate : MonoBehaviour
{
    private CanvasGroup canvasGroup;
    private Animator animator;

    private SavingScript savingScript;

    public static Menu_UI_Window_Rate Instance { get { return instance; } }
    private static Menu_UI_Window_Rate instance = null;

    private void Awake()
    {
        // The static Instance is whichever copy ran Awake last.
        instance = this;
        animator = GetComponent<Animator>();
        canvasGroup = GetComponent<CanvasGroup>();
    }

    private void Start()
    {
        savingScript = SavingScript.instance;

        if (savingScript.gameRated == 0 && savingScript.completedLvls >= 5 && savingScript.gameRateCancel == 0)
        {
            ShowWindow();
        }

        if (savingScript.completedLvls == 10 ||
            savingScript.completedLvls == 17 ||
            savingScript.completedLvls == 25 ||
            savingScript.completedLvls == 33 ||
            savingScript.completedLvls == 42 ||
            savingScript.completedLvls == 52)
        {
            if(savingScript.gameRated == 0 && savingScript.gameRateCancel == 1)
            {
                ShowWindow();
            }
        }
    }

    public void ShowWindow()
    {
        canvasGroup.alpha = 1f;
        canvasGroup.interactable = true;
        canvasGroup.blocksRaycasts = true;
        animator.Play("StoreShow");

        CancelInvoke();
    }

    public void ExitWindow()
    {
        animator.Play("StoreHide");
        Invoke("UnactivePanel", 0.8f);
        // Marks the prompt as dismissed, so later scene starts use the milestone list instead of
        // the five-level rule.
        savingScript.gameRateCancel = 1;
    }

    private void UnactivePanel()
    {
        canvasGroup.alpha = 0f;
        canvasGroup.interactable = false;
        canvasGroup.blocksRaycasts = false;
    }

    public void RateGame()
    {
        savingScript.gameRated = 1;
        savingScript.SaveAllData();
        ExitWindow();
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.examplestudio.YeahBunny2");
    }
}
