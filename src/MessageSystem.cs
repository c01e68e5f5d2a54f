/*
 * Shows a modal message with a header, a body and an optional exit button through a CanvasGroup
 * and animator. It hides the message on ExitMessage or the Escape key. When the active scene has
 * build index 2, it also sets and clears Menu_LvlSelection.messagePanelOpen.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MessageSystem : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI text_header, text_message;
    private CanvasGroup canvasGroup;
    private Animator animator;
    [SerializeField]
    private GameObject exitButton;
    public bool messageActive;

    public static MessageSystem Instance { get { return instance; } }
    private static MessageSystem instance = null;

    private void Awake()
    {
        instance = this;
        canvasGroup = GetComponent<CanvasGroup>();
        animator = GetComponent<Animator>();
    }

    private void Start()
    {
        UnactivePanel();
    }

    private void Update()
    {
        // Escape calls ExitMessage every time it is pressed, whether or not a message is showing.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            ExitMessage();
        }
    }

    public void ShowMessage(string _text_header, string _text_message, bool _showExitButton)
    {
        if (SceneManager.GetActiveScene().buildIndex == 2)
        {
            Menu_LvlSelection.Instance.messagePanelOpen = true;
        }
        if (_showExitButton)
        {
            exitButton.SetActive(true);
        }
        else
        {
            exitButton.SetActive(false);
        }
        canvasGroup.alpha = 1f;
        canvasGroup.interactable = true;
        canvasGroup.blocksRaycasts = true;
        messageActive = true;

        text_header.text = _text_header;
        text_message.text = _text_message;
        animator.Play("StoreShow");

        // Cancels a hide still pending from a recent exit, so the new message stays visible.
        CancelInvoke();
    }

    public void ExitMessage()
    {
        messageActive = false;
        animator.Play("StoreHide");
        Invoke("UnactivePanel", 0.8f);
    }

    private void UnactivePanel()
    {
        // The flag is cleared here, 0.8 s after ExitMessage, so it stays true while the hide
        // animation plays.
        if (SceneManager.GetActiveScene().buildIndex == 2)
        {
            Menu_LvlSelection.Instance.messagePanelOpen = false;
        }
        canvasGroup.alpha = 0f;
        canvasGroup.interactable = false;
        canvasGroup.blocksRaycasts = false;
    }
}
