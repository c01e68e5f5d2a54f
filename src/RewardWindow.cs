/*
 * Shows a purchase result. ShowReward fills the texts and icon, makes the CanvasGroup visible and
 * plays StoreShow. ExitWindow plays StoreHide and hides the group 0.8 s later.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Window that shows what a purchase gave.
/// </summary>
public class RewardWindow : MonoBehaviour
{
    private CanvasGroup canvasGroup;
    private Animator animator;

    public TextMeshProUGUI text_title, text_description;
    public Image img_icon;
    public List<Sprite> icons;

    private void Awake()
    {
        canvasGroup = GetComponent<CanvasGroup>();
        animator = GetComponent<Animator>();
    }

    public void ShowReward(string _title, string _description, string _iconName)
    {
        text_title.text = _title;
        text_description.text = _description;
        // The icon is matched by sprite name; if nothing matches, the sprite is null.
        img_icon.sprite = icons.Find(icon => icon.name == _iconName);

        canvasGroup.alpha = 1f;
        canvasGroup.interactable = true;
        canvasGroup.blocksRaycasts = true;
        animator.Play("StoreShow");

        // Cancels any hide still pending from ExitWindow, so reopening within 0.8 s does not get
        // hidden by it.
        CancelInvoke();
    }

    public void ExitWindow()
    {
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
