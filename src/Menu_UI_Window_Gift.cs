/*
 * Runs the timed gift window. It formats the countdown held in SavingScript.timerGift, switches
 * between a waiting state and a claimable state, and pays the gift out. UpdateTimerTxt runs when
 * the window opens, after a claim and on each SavingScript.giftTimerEvent, which keeps both the
 * window label and the HUD label current. Claim alternates the reward between coins and carrots,
 * restarts the six-hour timer, rolls a new value and saves.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Menu_UI_Window_Gift : MonoBehaviour
{
    private CanvasGroup canvasGroup;
    private Animator animator;

    private SavingScript savingScript;

    public TextMeshProUGUI text_timer_window;
    public TextMeshProUGUI text_timer_hud;
    public Button button_claim;
    public GameObject img_gift;
    public GameObject img_coins;
    public GameObject img_carrots;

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
        FindObjectOfType<Menu_LvlSelection>().giftPanelOpen = true;
        canvasGroup.alpha = 1f;
        canvasGroup.interactable = true;
        canvasGroup.blocksRaycasts = true;
        animator.Play("StoreShow");

        CancelInvoke();
        UpdateTimerTxt();
    }

    public void ExitWindow()
    {
        FindObjectOfType<Menu_LvlSelection>().giftPanelOpen = false;
        animator.Play("StoreHide");
        Invoke("UnactivePanel", 0.8f);
        // Refreshes the menu's coin label, since a claim may have changed coins.
        Menu_LvlSelection.Instance.UpdateCoinsText();
    }

    private void UnactivePanel()
    {
        canvasGroup.alpha = 0f;
        canvasGroup.interactable = false;
        canvasGroup.blocksRaycasts = false;
    }

    void UpdateTimerTxt()
    {
        // timerGift is in seconds. For 3725, hours is 1, minutes is 62 % 60 = 2 and seconds is 5,
        // shown as 01:02:05.
        int hours = savingScript.timerGift / 60 / 60;
        int minutes = (savingScript.timerGift / 60) % 60;
        int seconds = (savingScript.timerGift % 60) % 60;

        if (savingScript.timerGift > 0)
        {
            text_timer_window.text = hours.ToString("D2") + ":" + minutes.ToString("D2") + ":" + seconds.ToString("D2");
            text_timer_hud.text = hours.ToString("D2") + ":" + minutes.ToString("D2") + ":" + seconds.ToString("D2");

            // While the timer runs, the claim button is disabled, and that is the only thing here
            // that blocks an early Claim.
            button_claim.interactable = false;
            img_gift.SetActive(true);
            img_coins.SetActive(false);
            img_carrots.SetActive(false);
        }
        else
        {
            text_timer_window.text = "+" + savingScript.giftValue.ToString();
            text_timer_hud.text = "GIFT!";

            button_claim.interactable = true;
            img_gift.SetActive(false);
            // giftIdx 0 means the pending gift is coins; any other value means carrots.
            if(savingScript.giftIdx == 0)
            {
                img_coins.SetActive(true);
                img_carrots.SetActive(false);
            }
            else
            {
                img_coins.SetActive(false);
                img_carrots.SetActive(true);
            }
        }
    }

    public void Claim()
    {
        if(savingScript.giftIdx == 0)
        {
            savingScript.coins += savingScript.giftValue;
            // Flipping giftIdx after each claim makes coins and carrots take turns.
            savingScript.giftIdx = 1;
        }
        else
        {
            savingScript.carrots += savingScript.giftValue;
            savingScript.giftIdx = 0;
        }
        savingScript.timerGift = 21600; // 6 hours
        // The int overload of Random.Range excludes its upper bound, so the next gift is worth 10
        // to 39.
        savingScript.giftValue = Random.Range(10, 40);
        UpdateTimerTxt();
        savingScript.SaveAllData();
    }

    private void OnEnable()
    {
        SavingScript.giftTimerEvent += UpdateTimerTxt;
    }
    private void OnDisable()
    {
        SavingScript.giftTimerEvent -= UpdateTimerTxt;
    }
}
