/*
 * Shows one skin in the skin picker, with a lock overlay and a tint. Start gives idx to the sprite
 * animation helper. The slot then reacts to two static events from Menu_Skin_Selection: reload
 * refreshes both the lock state and visibility, while the next button refreshes visibility only.
 * Handlers are added in OnEnable and removed in OnDisable, so the static events never keep calling
 * disabled slots.
 */
using I2.Loc;
using UnityEngine;

public class Menu_SkinSlotController : MonoBehaviour
{
    private SavingScript savingScript;
    private Menu_Skin_Selection menu_Skin_Selection;
    public Color color_unlocked, color_locked;
    public GameObject img_lock;
    public int idx;
    SpriteRenderer spriteRen;

    private PlayerSpriteAnimationHelper playerSpriteAnimationHelper;

    private void Awake()
    {
        spriteRen = GetComponent<SpriteRenderer>();
        playerSpriteAnimationHelper = GetComponent<PlayerSpriteAnimationHelper>();
    }

    private void Start()
    {
        savingScript = SavingScript.instance;
        menu_Skin_Selection = FindObjectOfType<Menu_Skin_Selection>();
        playerSpriteAnimationHelper.CurrentSheetIndex = idx;
    }

    void CheckIfLocked()
    {
        // A 0 in unlockedSkins at this slot's index means locked: the lock image shows and the
        // locked tint applies.
        if(savingScript.unlockedSkins[idx] == 0)
        {
            img_lock.SetActive(true);
            spriteRen.color = color_locked;
        }
        else
        {
            img_lock.SetActive(false);
            spriteRen.color = color_unlocked;
        }
    }

    void CheckIfVisible()
    {
        // Only the current skin and its two neighbours stay visible. With currentSkinIdx 4, slots
        // 3, 4 and 5 show, and every other slot hides along with its lock image.
        if(idx > menu_Skin_Selection.currentSkinIdx+1)
        {
            spriteRen.enabled = false;
            img_lock.SetActive(false);
        }
        else if(idx < menu_Skin_Selection.currentSkinIdx-1)
        {
            spriteRen.enabled = false;
            img_lock.SetActive(false);
        }
        else
        {
            spriteRen.enabled = true;
            CheckIfLocked();
        }
    }

    private void OnEnable()
    {
        Menu_Skin_Selection.reloadSkinsEvent += CheckIfLocked;
        Menu_Skin_Selection.reloadSkinsEvent += CheckIfVisible;
        Menu_Skin_Selection.nextButtonEvent += CheckIfVisible;
    }

    private void OnDisable()
    {
        Menu_Skin_Selection.reloadSkinsEvent -= CheckIfLocked;
        Menu_Skin_Selection.reloadSkinsEvent -= CheckIfVisible;
        Menu_Skin_Selection.nextButtonEvent -= CheckIfVisible;
    }
}
