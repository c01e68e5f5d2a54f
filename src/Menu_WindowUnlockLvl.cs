/*
 * Runs the window offered for a level that can be unlocked but is not unlocked yet. SetWindow must
 * be called first: it stores the waypoint controller that PlayPreviousLevel and WatchADReward rely
 * on, and it fills in the header. Start begins polling for a loaded rewarded ad so the ad button
 * can be enabled. A granted reward unlocks the flag and raises completedLvls. Playing the previous
 * level saves and then starts loading a scene.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Menu_WindowUnlockLvl : MonoBehaviour
{
    private SavingScript savingScript;
    private Menu_WaypointController waypointController;
    private Menu_LvlSelection menu_LvlSelection;
    private ADSController aDSController;
    private LoadingScreenControlller loadingScreenController;

    [SerializeField]
    private TextMeshProUGUI text_level;
    private CanvasGroup canvasGroup;
    private Animator animator;
    public Button adButton;
    public GameObject img_ad, img_dots;

    private int price;

    public static Menu_WindowUnlockLvl Instance { get { return instance; } }
    private static Menu_WindowUnlockLvl instance = null;

    private void Awake()
    {
        instance = this;
        canvasGroup = GetComponent<CanvasGroup>();
        animator = GetComponent<Animator>();
    }

    private void Start()
    {
        savingScript = SavingScript.instance;
        menu_LvlSelection = Menu_LvlSelection.Instance;
        aDSController = ADSController.Instance;
        loadingScreenController = FindObjectOfType<LoadingScreenControlller>();
        StartCoroutine(ADButtonVisibility());
    }

    public void SetWindow(int _lvlNumber, Menu_WaypointController _waypointController)
    {
        waypointController = _waypointController;
        price = savingScript.unlockPrice[_lvlNumber];
        // For level 7 the header reads like "-Level 7-", with "Level" translated into the current
        // language.
        text_level.text = "-"+I2.Loc.LocalizationManager.GetTranslation("Level") + " " + _lvlNumber.ToString()+"-";
    }

    public void PlayPreviousLevel()
    {
        savingScript.SaveAllData();
        // The scene build index is the level number plus 2, so level 6 loads index 8.
        loadingScreenController.StartLoading(waypointController.lvlNumber + 2, true);
        savingScript.activeLvl = -1;
    }

    public void WatchAD()
    {
        ADSController.Instance.ShowRewardedVideo("rewarded_unlock_lvl");
    }

    public void WatchADReward()
    {
        waypointController.UnlockFlag();
        // Setting completedLvls to this level number meets the waypoint rule completedLvls >=
        // lvlNumber, so Menu_WaypointController's CheckState treats this level as unlocked.
        savingScript.completedLvls = waypointController.lvlNumber;
        Exit();
    }

    public void ShowWindow()
    {
        canvasGroup.alpha = 1f;
        canvasGroup.interactable = true;
        canvasGroup.blocksRaycasts = true;
        animator.Play("StoreShow");

        CancelInvoke();
    }
    IEnumerator ADButtonVisibility()
    {
        WaitForSeconds wait = new WaitForSeconds(0.5f);

        // Checks every half second until any rewarded ad is loaded, then enables the button and
        // ends; nothing here turns the button off again afterward.
        while (true)
        {
            if (aDSController.IsAnyRewardedLoaded())
            {
                adButton.interactable = true;
                img_ad.SetActive(true);
                img_dots.SetActive(false);
                break;
            }
            else
            {
                adButton.interactable = false;
                img_ad.SetActive(false);
                img_dots.SetActive(true);
            }
            yield return wait;
        }
    }

    public void Exit()
    {
        menu_LvlSelection.unlockLvlWindowShowed = false;
        animator.Play("StoreHide");
        Invoke("UnactivePanel", 0.8f);
    }

    private void UnactivePanel()
    {
        canvasGroup.alpha = 0f;
        canvasGroup.interactable = false;
        canvasGroup.blocksRaycasts = false;
    }
}
