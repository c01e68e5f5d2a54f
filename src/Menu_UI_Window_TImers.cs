/*
 * Shows and hides the timers window and opens the platform leaderboard. ShowWindow sets
 * timersWindowShowed and raises openWindowEvent for subscribers. It also resets newBestScore to -1
 * and persists that value with SaveInt. ExitWindow clears the flag and asks Menu_LvlSelection to
 * recheck its timers dot.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class Menu_UI_Window_TImers : MonoBehaviour
{
    private CanvasGroup canvasGroup;
    private Animator animator;

    private SavingScript savingScript;

    public static Menu_UI_Window_TImers Instance { get { return instance; } }
    private static Menu_UI_Window_TImers instance = null;

    public delegate void Delegate();
    public static event Delegate openWindowEvent;

    private void Awake()
    {
        instance = this;
        animator = GetComponent<Animator>();
        canvasGroup = GetComponent<CanvasGroup>();
    }

    private void Start()
    {
        savingScript = SavingScript.instance;

    }
    public void ShowWindow()
    {
        FindObjectOfType<Menu_LvlSelection>().timersWindowShowed = true;
        openWindowEvent?.Invoke();
        savingScript.newBestScore = -1;
        savingScript.SaveInt(savingScript.newBestScore, "A29");

        canvasGroup.alpha = 1f;
        canvasGroup.interactable = true;
        canvasGroup.blocksRaycasts = true;
        animator.Play("StoreShow");

        CancelInvoke();
    }

    public void ExitWindow()
    {
        FindObjectOfType<Menu_LvlSelection>().timersWindowShowed = false;
        animator.Play("StoreHide");
        Invoke("UnactivePanel", 0.8f);
        Menu_LvlSelection.Instance.CheckTimersDot();
    }

    private void UnactivePanel()
    {
        canvasGroup.alpha = 0f;
        canvasGroup.interactable = false;
        canvasGroup.blocksRaycasts = false;
    }

    /// <summary>
    /// True for two seconds after a leaderboard request, so repeated taps in that time are ignored.
    /// </summary>
    bool buttonwait;

    public void ShowLeaderboard()
    {
        if (!buttonwait)
        {
            StartCoroutine(ButtonWaiter());
            // Opens the leaderboard UI of the active Social platform once the cooldown has
            // started.
            Social.ShowLeaderboardUI();
        }
    }

    IEnumerator ButtonWaiter()
    {
        buttonwait = true;
        yield return new WaitForSeconds(2);
        buttonwait = false;
    }
}
