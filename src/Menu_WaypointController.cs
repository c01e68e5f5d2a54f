/*
 * Controls one level flag on the world map: its number label, star sprites, lock-state animation,
 * taps and the bunny passing through. Start reads completedLvls to decide whether the flag is
 * playable, waiting to be unlocked, or disabled. A tap on a playable flag sets
 * SavingScript.targetLvl. A tap on an unlockable flag passes this controller to the unlock window,
 * and Menu_WindowUnlockLvl can later call UnlockFlag on it. When the menu_bunny collider enters
 * the targeted, unlocked flag, the flag hides and a sound plays; it shows again when the bunny
 * leaves.
 */
using I2.Loc;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Menu_WaypointController : MonoBehaviour
{
    private Menu_LvlSelection menu_LvlSelection;
    private SavingScript savingScript;
    private Animator animator;

    [SerializeField]
    private TextMeshProUGUI text_lvlNumber;
    public int lvlNumber;
    public int worldNumber;
    public GameObject star_l, star_m, star_r;
    private SpriteRenderer star_l_ren, star_m_ren, star_r_ren;
    [SerializeField]
    private Sprite star_empty, starfull;
    [SerializeField]
    private int flagType; //0 - normal 1 - boss

    private bool unlocked;
    private bool canUnlock;

    private void Awake()
    {
        animator = GetComponent<Animator>();
        star_l_ren = star_l.GetComponent<SpriteRenderer>();
        star_m_ren = star_m.GetComponent<SpriteRenderer>();
        star_r_ren = star_r.GetComponent<SpriteRenderer>();
    }

    private void Start()
    {
        savingScript = SavingScript.instance;
        menu_LvlSelection = Menu_LvlSelection.Instance;

        text_lvlNumber.text = lvlNumber.ToString();
        SetStars(savingScript.starsCollected[lvlNumber]);

        CheckState();
    }

    private void CheckState()
    {
        // Unlocked means completedLvls >= lvlNumber, and unlockable means completedLvls >=
        // lvlNumber - 1. With completedLvls 5, flags 0 to 5 are unlocked, flag 6 can be unlocked,
        // and flags 7 onward are disabled.
        if (savingScript.completedLvls > lvlNumber - 1)
            unlocked = true;

        if (savingScript.completedLvls > lvlNumber - 2)
            canUnlock = true;

        // Unlocked flags keep the animator's default state; only locked flags get a disabled
        // animation or an unlock-prompt animation.
        if (!unlocked)
        {
            if (!canUnlock)
            {
                switch (flagType)
                {
                    case 0:
                        animator.Play("menu_flag_disabled");
                        break;
                    case 1:
                        animator.Play("menu_flag_boss_disabled");
                        break;
                    default:
                        break;
                }
            }
            else
            {
                switch (flagType)
                {
                    case 0:
                        animator.Play("menu_flag_unlock");
                        break;
                    case 1:
                        animator.Play("menu_flag_boss_unlock");
                        break;
                    default:
                        break;
                }
            }
        }
    }

    void SetStars(int _starsAmount)
    {
        // Only the exact counts 1, 2 and 3 fill stars, from left to right; any other value leaves
        // the sprites as set in the scene.
        if(_starsAmount == 1)
        {
            star_l_ren.sprite = starfull;
        }
        if (_starsAmount == 2)
        {
            star_l_ren.sprite = starfull;
            star_m_ren.sprite = starfull;
        }
        if (_starsAmount == 3)
        {
            star_l_ren.sprite = starfull;
            star_m_ren.sprite = starfull;
            star_r_ren.sprite = starfull;
        }
    }
    bool uiTouched = false;
    /// <summary>
    /// Unity calls OnMouseDown when this object's collider is clicked or tapped.
    /// </summary>
    void OnMouseDown()
    {
        if(Input.GetMouseButtonDown(0))
        {
            // A click that also lands on a UI element is ignored, so map flags don't react through
            // open panels.
            if (IsPointerOverUIObject())
            {
                uiTouched = true;
            }
            else
            {
                uiTouched = false;
            }
            if(!uiTouched)
            {
                // The world's lock entry must be 1; otherwise a localized message explains why the
                // level can't be chosen.
                if(savingScript.unlockedLocks[worldNumber] == 1)
                {
                    if (unlocked)
                    {
                        savingScript.targetLvl = lvlNumber;
                    }
                    else if (canUnlock)
                    {
                        // Passes this controller along, so the unlock window can act on this
                        // particular flag.
                        menu_LvlSelection.ShowUnlockLvlWindow(lvlNumber, this);
                    }
                }
                else
                {
                    MessageSystem.Instance.ShowMessage(LocalizationManager.GetTranslation("cant_sel_lvl"), LocalizationManager.GetTranslation("cant_sel_lvl_desc"), true);
                }
            }
        }
    }

    public void UnlockFlag()
    {
        switch (flagType)
        {
            case 0:
                animator.Play("menu_flag_unlock_exit");
                break;
            case 1:
                animator.Play("menu_flag_boss_unlock_exit");
                break;
            default:
                break;
        }
        // Clearing canUnlock and setting unlocked makes later taps select the level instead of
        // reopening the unlock window.
        canUnlock = false;
        unlocked = true;
    }

    bool flagVisible = true;
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("menu_bunny"))
        {
            // Only the flag the bunny is heading for reacts; flags it merely passes stay shown.
            if(savingScript.targetLvl == lvlNumber)
            {
                if (unlocked)
                {
                    if (lvlNumber == 0)
                    {
                        // Reaching level 0 also hides the menu's hand object.
                        menu_LvlSelection.hand.SetActive(false);
                    }
                    switch (flagType)
                    {
                        case 0:
                            animator.Play("menu_flag_hide");
                            break;
                        case 1:
                            animator.Play("menu_flag_boss_hide");
                            break;
                        default:
                            break;
                    }

                    SoundManager.Instance.PickLevel();

                    flagVisible = false;
                }
            }
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.CompareTag("menu_bunny"))
        {
            // flagVisible pairs each show with an earlier hide, so leaving a flag that never hid
            // plays nothing.
            if (!flagVisible)
            {
                if (unlocked)
                {
                    switch (flagType)
                    {
                        case 0:
                            animator.Play("menu_flag_show");
                            break;
                        case 1:
                            animator.Play("menu_flag_boss_show");
                            break;
                        default:
                            break;
                    }

                    flagVisible = true;
                }
            }
        }
    }

    private bool IsPointerOverUIObject()
    {
        // Raycasts through every raycaster of the current EventSystem at the mouse position; any
        // hit counts as being over UI.
        PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
        eventDataCurrentPosition.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventDataCurrentPosition, results);
        return results.Count > 0;
    }
}
