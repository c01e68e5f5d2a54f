/*
 * Builds the two scenes in code. Map and Idle each create their objects in order, add scripts, and
 * fill public fields directly and private ones through Set, standing in for the values the editor
 * would save. Both begin with Saving, so the SavingScript and its array sizes exist before the
 * scene's other objects. Make, Ui, Text, Star and Window are small builders: Ui adds a
 * RectTransform, Text adds a TextMeshProUGUI on top of that, and Window makes a hidden CanvasGroup
 * panel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scenes' objects, their scripts and the values the editor would give them.
/// </summary>
public static class Scenes
{
    /// <summary>The level map (build index 2): six flags in two worlds, the last a boss flag.</summary>
    public static void Map()
    {
        // SavingScript comes first because several scripts built below read SavingScript.instance,
        // SoundManager and Menu_LvlSelection in their Start.
        Saving();
        Make("IAPController", null, typeof(IAPController)).GetComponent<IAPController>().standardPrices = new List<float> { 0.99f, 2.99f, 4.99f };
        Make("ADSController", null, typeof(ADSController));
        var sound = Make("SoundManager", null, typeof(SoundManager)).GetComponent<SoundManager>();
        // Both sources are children of SoundManager; its Start applies the saved mute flags to
        // these two and plays the music.
        sound.music = Make("music", sound.transform, typeof(AudioSource)).GetComponent<AudioSource>();
        sound.sfx_pick = Make("sound_pick", sound.transform, typeof(AudioSource)).GetComponent<AudioSource>();
        var loading = Make("LoadingScreen", null, typeof(LoadingScreenControlller)).GetComponent<LoadingScreenControlller>();
        loading.loadingScreen = Ui("loading_screen", loading.transform);
        // The loading screen starts hidden; StartLoading shows it only when its second argument is
        // true.
        loading.loadingScreen.SetActive(false);

        var storage = Make("Waypoints", null, typeof(Menu_WaypointStorage)).GetComponent<Menu_WaypointStorage>();
        // The list starts empty here; Menu_LvlSelection.Start indexes it by targetLvl, so by then
        // it must hold level n's flag at index n.
        storage.waypoints = new List<GameObject>();
        // All flags share these two sprites, and every star starts empty.
        Sprite starEmpty = new Sprite("star_empty"), starFull = new Sprite("star_full");
        for (int i = 0; i < 6; i++)
        {
            // Flag i is level i: flag_3 sits at (30, 4, 0), odd flags 4 units higher than even
            // ones, each with a 2 by 2 collider to tap.
            var flag = Make("flag_" + i, storage.transform, typeof(Animator), typeof(Collider2D), typeof(Menu_WaypointController));
            flag.transform.localPosition = new Vector3(i * 10f, i % 2 * 4f, 0f);
            flag.GetComponent<Collider2D>().size = new Vector2(2f, 2f);
            var controller = flag.GetComponent<Menu_WaypointController>();
            controller.lvlNumber = i;
            // Levels 0 to 3 are world 0 and levels 4 and 5 are world 1, matching the two entries
            // of unlockedLocks.
            controller.worldNumber = i < 4 ? 0 : 1;
            // Only the last flag, level 5, gets flagType 1.
            Set(controller, "flagType", i == 5 ? 1 : 0);
            Set(controller, "text_lvlNumber", Text("flag_" + i + "_number", flag.transform));
            Set(controller, "star_empty", starEmpty);
            Set(controller, "starfull", starFull);
            controller.star_l = Star("flag_" + i + "_star_l", flag.transform, starEmpty);
            controller.star_m = Star("flag_" + i + "_star_m", flag.transform, starEmpty);
            controller.star_r = Star("flag_" + i + "_star_r", flag.transform, starEmpty);
        }
        var bunny = Make("bunny", null, typeof(SpriteRenderer), typeof(Collider2D));
        bunny.tag = "menu_bunny";

        var canvas = Ui("Canvas", null);
        var selection = Make("LvlSelection", null, typeof(Menu_LvlSelection)).GetComponent<Menu_LvlSelection>();
        selection.bunny = bunny;
        selection.hand = Make("hand", null);
        selection.button_noads = Ui("button_noads", canvas.transform);
        selection.timersDot = Ui("timers_dot", canvas.transform);
        selection.text_coins = Text("text_coins", canvas.transform);
        selection.text_carrots = Text("text_carrots", canvas.transform);
        var play = Ui("button_play", canvas.transform, typeof(MenuObjectMovement)).GetComponent<MenuObjectMovement>();
        // origPos matches the starting position set below, and the two idle positions lie 5 units
        // either side of endPos.
        Set(play, "origPos", new Vector2(0f, -300f));
        Set(play, "endPos", new Vector2(0f, -100f));
        Set(play, "idlePos1", new Vector2(0f, -95f));
        Set(play, "idlePos2", new Vector2(0f, -105f));
        play.transform.localPosition = new Vector2(0f, -300f);

        // The slots come first so that their Start runs before the selection raises reloadSkinsEvent.
        for (int i = 0; i < 4; i++)
        {
            // Four slots with idx 0 to 3, one for each entry of SavingScript.unlockedSkins;
            // Menu_Skin_Selection.NextSkin stops at that array's last index, 3.
            var slot = Make("skin_" + i, null, typeof(SpriteRenderer), typeof(PlayerSpriteAnimationHelper), typeof(Menu_SkinSlotController));
            slot.transform.localPosition = new Vector3(i * 5f, -20f, 0f);
            // Each slot gets four sheets, skin_sheet_0 to skin_sheet_3, so
            // PlayerSpriteAnimationHelper.CurrentSheetIndex must stay within 0 to 3.
            slot.GetComponent<PlayerSpriteAnimationHelper>().sheets = Enumerable.Range(0, 4).Select(s => new Sprite("skin_sheet_" + s)).ToArray();
            var slotController = slot.GetComponent<Menu_SkinSlotController>();
            slotController.idx = i;
            slotController.color_unlocked = new Color(1f, 1f, 1f);
            slotController.color_locked = new Color(0.3f, 0.3f, 0.3f);
            slotController.img_lock = Make("skin_" + i + "_lock", slot.transform);
        }
        Make("SkinSelection", null, typeof(Menu_Skin_Selection));

        // Every window starts hidden through Window; only its own script makes it visible.
        Window("window_exit", canvas, typeof(Menu_UI_Window_Exit));
        var gift = Window("window_gift", canvas, typeof(Menu_UI_Window_Gift)).GetComponent<Menu_UI_Window_Gift>();
        gift.text_timer_window = Text("gift_timer_window", gift.transform);
        gift.text_timer_hud = Text("gift_timer_hud", canvas.transform);
        gift.button_claim = Ui("button_claim", gift.transform, typeof(Button)).GetComponent<Button>();
        gift.img_gift = Ui("img_gift", gift.transform);
        gift.img_coins = Ui("img_coins", gift.transform);
        gift.img_carrots = Ui("img_carrots", gift.transform);
        Window("window_rate", canvas, typeof(Menu_UI_Window_Rate));
        Window("window_timers", canvas, typeof(Menu_UI_Window_TImers));
        var unlock = Window("window_unlock", canvas, typeof(Menu_WindowUnlockLvl)).GetComponent<Menu_WindowUnlockLvl>();
        Set(unlock, "text_level", Text("unlock_level", unlock.transform));
        unlock.adButton = Ui("button_ad", unlock.transform, typeof(Button)).GetComponent<Button>();
        unlock.img_ad = Ui("img_ad", unlock.transform);
        unlock.img_dots = Ui("img_dots", unlock.transform);

        var settings = Window("window_settings", canvas, typeof(Menu_Window_Settings)).GetComponent<Menu_Window_Settings>();
        Set(settings, "img_button_music", Ui("button_music", settings.transform, typeof(Image)).GetComponent<Image>());
        Set(settings, "img_button_sfx", Ui("button_sfx", settings.transform, typeof(Image)).GetComponent<Image>());
        settings.sprite_toggle_on = new Sprite("toggle_on");
        settings.sprite_toggle_off = new Sprite("toggle_off");
        settings.text_version = Text("text_version", settings.transform);
        settings.text_language = Text("text_language", settings.transform);
        // The language panel is a hidden window nested in the settings window, with no script of
        // its own.
        settings.languagePanel = Window("language_panel", settings.gameObject, null);

        var message = Window("window_message", canvas, typeof(MessageSystem)).GetComponent<MessageSystem>();
        Set(message, "text_header", Text("message_header", message.transform));
        Set(message, "text_message", Text("message_text", message.transform));
        Set(message, "exitButton", Ui("message_close", message.transform));
        Ui("message_small", canvas.transform, typeof(MessageSystemSmall));

        var reward = Window("window_reward", canvas, typeof(RewardWindow)).GetComponent<RewardWindow>();
        reward.text_title = Text("reward_title", reward.transform);
        reward.text_description = Text("reward_description", reward.transform);
        reward.img_icon = Ui("reward_icon", reward.transform, typeof(Image)).GetComponent<Image>();
        // RewardWindow.ShowReward picks the icon by matching one of these five sprite names; any
        // other name gives a null sprite.
        reward.icons = new[] { "iap_coin_pack_1", "iap_coin_pack_2", "iap_special_offer_coins_1", "iap_remove_ads", "iap_carrots_doubler" }.Select(n => new Sprite(n)).ToList();

        var store = Ui("Store", canvas.transform, typeof(Store)).GetComponent<Store>();
        store.pack_amount_2 = 500;
        store.pack_amount_3 = 1500;
        // Pack 4 gives both 1000 coins and 50 carrots.
        store.pack_amount_4_coins = 1000;
        store.pack_amount_4_carrots = 50;
        // Three consumable and two non-consumable price texts; Store.Start fills each one by its
        // index.
        store.text_prices_consumable = Enumerable.Range(0, 3).Select(i => Text("price_consumable_" + i, store.transform)).ToList();
        store.text_prices_nonConsumable = Enumerable.Range(0, 2).Select(i => Text("price_nonconsumable_" + i, store.transform)).ToList();
    }

    /// <summary>The chick farm (build index 1): two built houses with a diamond each, one not built.</summary>
    public static void Idle()
    {
        // The same Saving setup as the map, so both scenes read and write the same PlayerPrefs
        // keys.
        Saving();
        var ui = Make("Idle_UI", null, typeof(Idle_UI)).GetComponent<Idle_UI>();
        ui.text_chicks = Text("text_chicks", ui.transform);
        ui.text_diamonds = Text("text_diamonds", ui.transform);
        Ui("hand_food", ui.transform, typeof(Image), typeof(Idle_HandGetFood));
        var floor = Make("floor", null, typeof(Collider2D));
        floor.tag = "Floor";
        floor.transform.localPosition = new Vector3(0f, -50f, 0f);
        // The floor is tagged Floor and has a 400 by 200 collider centred 50 units below the
        // origin.
        floor.GetComponent<Collider2D>().size = new Vector2(400f, 200f);

        var houses = new List<Idle_HouseController>();
        // Parallel arrays by house index: house_0 and house_1 are built (lvl 1) with room for 2
        // and 3 chicks, and house_2 is unbuilt (lvl 0) with room for 4.
        int[] capacity = { 2, 3, 4 }, lvl = { 1, 1, 0 };
        for (int i = 0; i < 3; i++)
        {
            var house = Make("house_" + i, null, typeof(Idle_HouseController)).GetComponent<Idle_HouseController>();
            // Houses stand at x = -50, 0 and 50.
            house.transform.localPosition = new Vector3(i * 50f - 50f, -100f, 0f);
            house.chicks_capacity = capacity[i];
            house.lvl = lvl[i];
            houses.Add(house);
            // An unbuilt house gets no diamond holder and no diamond.
            if (lvl[i] == 0)
                continue;
            var holder = Make("house_" + i + "_diamond_holder", house.transform);
            var diamond = Make("diamond_" + i, holder.transform, typeof(Animator), typeof(Collider2D), typeof(Idle_DiamondController));
            // Each diamond's controller field points back at its own house.
            Set(diamond.GetComponent<Idle_DiamondController>(), "controller", house.gameObject);
        }

        var chick = Make("chick", null, typeof(SpriteRenderer), typeof(Rigidbody2D), typeof(Animator), typeof(Idle_ChickController));
        // The chick's body is frozen on every axis.
        chick.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeAll;
        var chickController = chick.GetComponent<Idle_ChickController>();
        var heart = Make("heart", chick.transform, typeof(Animator));
        // The heart starts hidden.
        heart.SetActive(false);
        Set(chickController, "heart", heart);
        Set(chickController, "move_speed", 10f);
        Set(chickController, "fly_height", 5f);
        var groundCheck = Make("ground_check", chick.transform, typeof(Collider2D), typeof(Idle_ChickGroundCheck));
        groundCheck.transform.localPosition = new Vector3(0f, -1f, 0f);
        // The configured chick and heart effect are passed to Engine.Prefab and then handed to
        // Idle_Controller as its two prefab fields; the scene starts with no chicks in the
        // controller's list.
        Engine.Prefab(chick);
        var heartFx = Make("heart_fx", null, typeof(Animator));
        Engine.Prefab(heartFx);

        var controller = Make("Idle_Controller", null, typeof(Idle_Controller)).GetComponent<Idle_Controller>();
        Set(controller, "prefab_chick", chick);
        Set(controller, "prefab_heart", heartFx);
        // buildings holds all three houses, the unbuilt one included.
        controller.buildings = houses;
        controller.chicks = new List<Idle_ChickController>();
    }

    /// <summary>
    /// Creates the SavingScript with array sizes of 4 skins, 6 levels' stars, 2 worlds' locks and 6
    /// unlock prices; SyncAll loops over these lengths, so they set how many B, S, L and P keys are
    /// loaded and saved.
    /// </summary>
    static void Saving()
    {
        var saving = Make("SavingScript", null, typeof(SavingScript)).GetComponent<SavingScript>();
        saving.unlockedSkins = new int[4];
        saving.starsCollected = new int[6];
        saving.unlockedLocks = new int[2];
        // These are the default level prices: when key P3 has never been saved, SyncAll keeps 200
        // for level 3.
        saving.unlockPrice = new[] { 0, 100, 150, 200, 300, 500 };
    }

    static GameObject Make(string name, Transform parent, params Type[] components)
    {
        var go = new GameObject(name, components);
        go.transform.SetParent(parent);
        return go;
    }

    static GameObject Star(string name, Transform parent, Sprite sprite)
    {
        var star = Make(name, parent, typeof(SpriteRenderer));
        star.GetComponent<SpriteRenderer>().sprite = sprite;
        return star;
    }

    static GameObject Ui(string name, Transform parent, params Type[] components)
    {
        // RectTransform is appended after the given components, so every UI object gets one.
        return Make(name, parent, components.Append(typeof(RectTransform)).ToArray());
    }

    static TextMeshProUGUI Text(string name, Transform parent)
    {
        return Ui(name, parent, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
    }

    /// <summary>A window: hidden until its script shows it, covering the screen when shown.</summary>
    static GameObject Window(string name, GameObject parent, Type script)
    {
        // The script, if any, is added after CanvasGroup and Animator, and scripts such as
        // RewardWindow look up both in Awake.
        var window = Ui(name, parent.transform, typeof(CanvasGroup), typeof(Animator));
        if (script != null)
            window.AddComponent(script);
        var group = window.GetComponent<CanvasGroup>();
        // The window is transparent, not interactable and lets clicks pass through, the same three
        // values RewardWindow.UnactivePanel sets.
        group.alpha = 0f;
        group.interactable = false;
        group.blocksRaycasts = false;
        return window;
    }

    static void Set(object target, string field, object value)
    {
        // Private fields are reached too; a misspelled name makes GetField return null, and the
        // call then throws while the scene is being built.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
    }
}
