/*
 * Runs the settings window and its nested language panel. Each is shown and hidden through its own
 * CanvasGroup and animator, with the same 0.8 s delayed hide. Start fills in the version label,
 * hides the window at once and sets the music and sfx toggle sprites from the saved mute flags.
 * The toggles flip SavingScript's musicMuted and sfxMuted between 0 and 1, tell SoundManager to
 * mute or unmute, and swap the sprite to match.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Menu_Window_Settings : MonoBehaviour
{
    private CanvasGroup canvasGroup;
    private CanvasGroup canvasGroup_languagePanel;
    private Animator animator;
    private Animator animator_languagePanel;
    [SerializeField]
    private Image img_button_music, img_button_sfx;

    public Sprite sprite_toggle_on, sprite_toggle_off;

    public TextMeshProUGUI text_version, text_language;

    public GameObject languagePanel;

    public static Menu_Window_Settings Instance { get { return instance; } }
    private static Menu_Window_Settings instance = null;

    private void Awake()
    {
        instance = this;
        canvasGroup = GetComponent<CanvasGroup>();
        // languagePanel must carry a CanvasGroup and an Animator; both are read here, before Start
        // runs.
        canvasGroup_languagePanel = languagePanel.GetComponent<CanvasGroup>();
        animator = GetComponent<Animator>();
        animator_languagePanel = languagePanel.GetComponent<Animator>();
    }

    private void Start()
    {
        UpdateVersionTxt();
        // Called directly rather than through Invoke, so the window starts hidden from the first
        // frame.
        UnactivePanel();
        SetVolumeTogglesOnStart();
    }

    void SetVolumeTogglesOnStart()
    {
        // A flag of 1 means muted and shows the off sprite; any other value shows the on sprite.
        if(SavingScript.instance.musicMuted == 1)
        {
            img_button_music.sprite = sprite_toggle_off;
        }
        else
        {
            img_button_music.sprite = sprite_toggle_on;
        }

        if(SavingScript.instance.sfxMuted == 1)
        {
            img_button_sfx.sprite = sprite_toggle_off;
        }
        else
        {
            img_button_sfx.sprite = sprite_toggle_on;
        }
    }

    public void ShowWindow()
    {
        Menu_LvlSelection.Instance.settingsWindowShowed = true;
        canvasGroup.alpha = 1f;
        canvasGroup.interactable = true;
        canvasGroup.blocksRaycasts = true;
        UpdateLanguageTxt();
        animator.Play("StoreShow");

        // CancelInvoke with no name stops every pending Invoke on this component. That includes
        // this window's own hide and the language panel's UnactiveLanguagePanel.
        CancelInvoke();
    }

    public void ExitWindow()
    {
        Menu_LvlSelection.Instance.settingsWindowShowed = false;
        animator.Play("StoreHide");
        Invoke("UnactivePanel", 0.8f);
    }

    private void UnactivePanel()
    {
        canvasGroup.alpha = 0f;
        canvasGroup.interactable = false;
        canvasGroup.blocksRaycasts = false;
    }

    void UpdateVersionTxt()
    {
        // Wraps the application's version string as "- v", then the version, then " -".
        text_version.text = "- v" + Application.version.ToString() + " -";
    }

    void UpdateLanguageTxt()
    {
        // Shows the language name as I2 Localization reports it; the label is refreshed when the
        // window opens and after the language panel closes.
        text_language.text = I2.Loc.LocalizationManager.CurrentLanguage;
    }

    public void RestorePurchases()
    {
        Debug.Log("restore");
        // The restore itself happens in IAPController, and saving follows so current data is
        // written.
        IAPController.Instance.RestorePurchases();

        SavingScript.instance.SaveAllData();
    }

    public void OpenURL(string _url)
    {
        Application.OpenURL(_url);
    }

    public void Mail()
    {
        Application.OpenURL("mailto:contact@studio.example");
    }
    public void Twitter()
    {
        Application.OpenURL("http://twitter.com/ExampleDeveloper");
    }

    public void LanguageWindowOpen()
    {
        canvasGroup_languagePanel.alpha = 1f;
        canvasGroup_languagePanel.interactable = true;
        canvasGroup_languagePanel.blocksRaycasts = true;
        animator_languagePanel.Play("StoreShow");

        // Like ShowWindow, this cancels every pending Invoke here, including the main window's
        // UnactivePanel.
        CancelInvoke();
    }

    public void LanguageWindowClose()
    {
        UpdateLanguageTxt();
        animator_languagePanel.Play("StoreHide");
        Invoke("UnactiveLanguagePanel", 0.8f);
    }

    private void UnactiveLanguagePanel()
    {
        canvasGroup_languagePanel.alpha = 0f;
        canvasGroup_languagePanel.interactable = false;
        canvasGroup_languagePanel.blocksRaycasts = false;
    }

    public void SetMusicVolume()
    {
        // 0 means music is playing, so the tap mutes it and stores 1; otherwise the tap unmutes it
        // and stores 0.
        if(SavingScript.instance.musicMuted == 0)
        {
            SoundManager.Instance.MuteMusic(true);
            SavingScript.instance.musicMuted = 1;
            img_button_music.sprite = sprite_toggle_off;
        }
        else
        {
            SoundManager.Instance.MuteMusic(false);
            SavingScript.instance.musicMuted = 0;
            img_button_music.sprite = sprite_toggle_on;
        }
    }

    public void SetSFXVolume()
    {
        if (SavingScript.instance.sfxMuted == 0)
        {
            SoundManager.Instance.MuteSFX(true);
            SavingScript.instance.sfxMuted = 1;
            img_button_sfx.sprite = sprite_toggle_off;
        }
        else
        {
            SoundManager.Instance.MuteSFX(false);
            SavingScript.instance.sfxMuted = 0;
            img_button_sfx.sprite = sprite_toggle_on;
        }
    }
}
