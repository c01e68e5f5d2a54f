/*
 * Drives the map scene. Each test seeds a save when it needs one, starts the scene, presses
 * methods or taps objects through Lines, and checks the printed trace, live SavingScript fields
 * and values written back to the save file. The store reports itself unavailable on start, so
 * store callbacks are also called directly on IAPController.Instance. Those calls are wrapped in
 * Capture, so their output is checked the same way and any printed exception fails the test.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class MapTests : Play
{
    static readonly string NewLine = Environment.NewLine;

    [Fact]
    public void BuyingTheSpecialOfferGivesCoinsAndCarrotsShowsTheRewardAndSaves()
    {
        // Buying consumable product 2 must grant 1000 coins and 50 carrots and write the coin
        // count to A1 at once.
        var output = Run("map", "press IAPController.BuySomeConsumableProduct 2");
        Assert.Equal(1000, Saving.coins);
        Assert.Equal(50, Saving.carrots);
        Assert.Contains("[text] reward_title: Special offer", output);
        Assert.Contains("[sprite] reward_icon: iap_special_offer_coins_1", output);
        Assert.Contains("[window] window_reward visible", output);
        Assert.Equal("1000", SavedValue("A1"));
    }

    [Fact]
    public void BuyingRemoveAdsHidesTheNoAdsButtonNowAndAfterARestart()
    {
        var output = Run("map", "press IAPController.BuySomeNonConsumableProduct 0");
        Assert.Contains("[hide] button_noads", output);
        Assert.Contains("[text] reward_title: No more ads", output);
        Assert.Equal("1", SavedValue("A3"));
        // A second Run restarts the scene on the same save file, and the no-ads button must start
        // inactive.
        Run("map");
        Assert.False(Find("button_noads").activeSelf);
    }

    [Fact]
    public void TheStoreRefusesSoPricesFallBackAndOnlyAStoresOwnCallsGrantOrFail()
    {
        var output = Run("map");
        Assert.Contains("[log] OnInitializeFailed InitializationFailureReason:PurchasingUnavailable", output);
        Assert.Contains("[text] price_consumable_1: $ 2.99", output);
        // The product is built from its id alone and handed straight to ProcessPurchase, which
        // must return Complete and grant the doubler. The failure callback with the same product
        // must show the generic failure message.
        var product = new Product(new ProductDefinition("carrots_doubler"));
        output = Capture(() => Assert.Equal(PurchaseProcessingResult.Complete, IAPController.Instance.ProcessPurchase(new PurchaseEventArgs(product))));
        Assert.Contains("[text] reward_title: Carrot doubler", output);
        Assert.Equal("1", SavedValue("A4"));
        output = Capture(() => IAPController.Instance.OnPurchaseFailed(product, PurchaseFailureReason.UserCancelled));
        Assert.Contains("[text] message_text: Purchase failed. Please try again later.", output);
    }

    [Fact]
    public void RestoringPurchasesIsLoggedAsNotPossibleAndSaves()
    {
        var output = Run("map", "press Menu_Window_Settings.RestorePurchases");
        // Restoring without an initialised store only logs the failure, yet A1 must read 0 from
        // the save file afterwards.
        Assert.Contains("[log] RestorePurchases FAIL. Not initialized.", output);
        Assert.Equal("0", SavedValue("A1"));
    }

    [Fact]
    public void AMenuButtonSlidesInAfterItsDelayThenBobsBetweenTwoPointsAndResets()
    {
        Run("map", "wait 0.3");
        var button = Find("button_play").transform;
        Assert.Equal(-300f, button.localPosition.y);
        Lines("wait 4");
        Assert.True(button.GetComponent<MenuObjectMovement>().idle);
        // low and high start outside the expected range, so the 50 samples over 2.5 seconds narrow
        // them to the bob's extremes. These must be -105 and -95 within 0.1, which is 5 either
        // side of -100.
        float low = 0f, high = -200f;
        for (int i = 0; i < 50; i++)
        {
            Lines("wait 0.05");
            low = Math.Min(low, button.localPosition.y);
            high = Math.Max(high, button.localPosition.y);
        }
        Assert.Equal(-105f, low, 0.1f);
        Assert.Equal(-95f, high, 0.1f);
        Lines("press MenuObjectMovement.ResetPosition", "wait 1");
        Assert.Equal(-300f, button.localPosition.y);
    }

    [Fact]
    public void TheSkinCarouselShowsTheCurrentSkinAndItsNeighboursWithTheirLocks()
    {
        Saved("B2=1");
        Run("map");
        // Slot i is the sprite on object skin_i. A locked neighbour is drawn with red at 0.3 and
        // shows its lock object.
        SpriteRenderer Slot(int i) => Find("skin_" + i).GetComponent<SpriteRenderer>();
        Assert.True(Slot(1).enabled);
        Assert.False(Slot(2).enabled);
        Assert.True(Find("skin_1_lock").activeSelf);
        Assert.False(Find("skin_0_lock").activeSelf);
        Assert.Equal(0.3f, Slot(1).color.r);
        // Four NextSkin presses end on index 3. Slot 2, now a neighbour, is enabled at full red
        // and slot 1 is turned off along with its lock.
        Lines("press Menu_Skin_Selection.NextSkin", "press Menu_Skin_Selection.NextSkin", "press Menu_Skin_Selection.NextSkin", "press Menu_Skin_Selection.NextSkin");
        Assert.Equal(3, UnityEngine.Object.FindObjectOfType<Menu_Skin_Selection>().currentSkinIdx);
        Assert.False(Slot(1).enabled);
        Assert.False(Find("skin_1_lock").activeSelf);
        Assert.True(Slot(2).enabled);
        Assert.Equal(1f, Slot(2).color.r);
        Assert.True(Find("skin_3_lock").activeSelf);
        // Two PreviousSkin presses bring slot 0 back into view and hide slot 3.
        Lines("press Menu_Skin_Selection.PreviousSkin", "press Menu_Skin_Selection.PreviousSkin");
        Assert.True(Slot(0).enabled);
        Assert.False(Slot(3).enabled);
    }

    [Fact]
    public void TheExitWindowOpensClosesAndQuitsTheApp()
    {
        var output = Run("map", "press Menu_UI_Window_Exit.ShowWindow");
        Assert.Contains("[window] window_exit visible", output);
        Assert.True(Menu_LvlSelection.Instance.exitPanelOpen);
        output = Lines("press Menu_UI_Window_Exit.ExitWindow", "wait 1");
        Assert.Contains("[window] window_exit invisible", output);
        Assert.False(Menu_LvlSelection.Instance.exitPanelOpen);
        // ExitApp is run through Host.Do outside Lines, so its return value can be checked: it
        // must be false while the trace prints the quit.
        output = Capture(() => Assert.False(Host.Do("press Menu_UI_Window_Exit.ExitApp")));
        Assert.Contains("[app] quit", output);
    }

    [Fact]
    public void TheGiftCountsDownThenAClaimGivesItsValueAndStartsSixHours()
    {
        // A8=3725 seconds minus the one waited second gives 3724, which prints as 01:02:04. The
        // claim button stays disabled while the timer runs.
        Saved("A8=3725", "A9=25");
        var output = Run("map", "wait 1", "press Menu_UI_Window_Gift.ShowWindow");
        Assert.Contains("[text] gift_timer_hud: 01:02:04", output);
        Assert.Contains("[window] window_gift visible", output);
        Assert.False(Find("button_claim").GetComponent<Button>().interactable);
        // Setting timerGift to 1 skips the countdown, so one more second brings the timer to GIFT!
        // and shows the value of 25 from A9.
        Saving.timerGift = 1;
        output = Lines("wait 1");
        Assert.Contains("[text] gift_timer_hud: GIFT!", output);
        Assert.Contains("[text] gift_timer_window: +25", output);
        Assert.Contains("[show] img_coins", output);
        Lines("press Menu_UI_Window_Gift.Claim");
        Assert.Equal(25, Saving.coins);
        // Claiming pays the current value as coins, rolls a new value between 10 and 39, and
        // writes 21600 (six hours in seconds) to A8.
        Assert.InRange(Saving.giftValue, 10, 39);
        Assert.Equal("21600", SavedValue("A8"));
        output = Lines("press Menu_UI_Window_Gift.ExitWindow");
        Assert.Contains("[text] text_coins: 25", output);
    }

    [Fact]
    public void GiftClaimsAlternateBetweenCoinsAndCarrots()
    {
        Saved("A9=20");
        // The first claim pays 20 coins. With giftValue forced to 30, the second claim pays
        // carrots, and giftIdx is back at 0 after the two claims.
        Run("map", "press Menu_UI_Window_Gift.Claim");
        Saving.giftValue = 30;
        Lines("press Menu_UI_Window_Gift.Claim");
        Assert.Equal(20, Saving.coins);
        Assert.Equal(30, Saving.carrots);
        Assert.Equal(0, Saving.giftIdx);
    }

    [Fact]
    public void RatingOpensTheStorePageSavesAndClosingCountsAsDismissed()
    {
        // With A13=5 the rate window opens on start, as the theory below shows. Rating writes 1 to
        // A11 and also sets gameRateCancel to 1.
        Saved("A13=5");
        var output = Run("map", "press Menu_UI_Window_Rate.RateGame");
        Assert.Contains("[window] window_rate visible", output);
        Assert.Contains("[url] https://play.google.com/store/apps/details?id=", output);
        Assert.Equal("1", SavedValue("A11"));
        Assert.Equal(1, Saving.gameRateCancel);
    }

    /// <summary>
    /// Cases are completed, rated, dismissed. Four levels is too few and five opens the window;
    /// after one dismissal, 6 does not open but 10 and 52 do; once rated, 10 stays closed.
    /// </summary>
    [Theory]
    [InlineData(4, 0, 0, false)]
    [InlineData(5, 0, 0, true)]
    [InlineData(6, 0, 1, false)]
    [InlineData(10, 0, 1, true)]
    [InlineData(52, 0, 1, true)]
    [InlineData(10, 1, 1, false)]
    public void TheRatingPromptOpensAtFiveLevelsThenOnlyAtMilestonesAfterADismissal(int completed, int rated, int dismissed, bool opens)
    {
        Saved("A13=" + completed, "A11=" + rated, "A12=" + dismissed);
        Assert.Equal(opens, Run("map").Contains("[window] window_rate visible"));
    }

    [Fact]
    public void TheTimersWindowResetsTheBestScoreAndItsLeaderboardButtonWaitsTwoSeconds()
    {
        // A29=3 lights timers_dot, opening the window writes -1 to A29, and closing it hides the
        // dot.
        Saved("A29=3");
        Run("map");
        Assert.True(Find("timers_dot").activeSelf);
        var output = Lines("press Menu_UI_Window_TImers.ShowWindow");
        Assert.Contains("[window] window_timers visible", output);
        Assert.Equal("-1", SavedValue("A29"));
        output = Lines("press Menu_UI_Window_TImers.ExitWindow");
        Assert.Contains("[hide] timers_dot", output);
        // The second of two quick presses is ignored, and a third press after the two-second wait
        // opens it again, so exactly two leaderboard lines are printed.
        output = Lines("press Menu_UI_Window_TImers.ShowLeaderboard", "press Menu_UI_Window_TImers.ShowLeaderboard", "wait 2", "press Menu_UI_Window_TImers.ShowLeaderboard");
        Assert.Equal(2, Regex.Matches(output, @"\[leaderboard\]").Count);
    }

    [Fact]
    public void FlagsShowNumberStarsAndStateAndATapTargetsUnlocksOrSaysTheWorldIsLocked()
    {
        Saved("A13=2", "S0=3", "S1=1");
        // With A13=2, S0=3 and S1=1, flag 0 shows a full right star and flag 1 only a full left
        // one. Flag 2 prints no menu_flag animation at all, because DoesNotContain matches
        // substrings.
        var output = Run("map");
        Assert.Contains("[text] flag_3_number: 3", output);
        Assert.Contains("[sprite] flag_0_star_r: star_full", output);
        Assert.Contains("[sprite] flag_1_star_l: star_full", output);
        Assert.DoesNotContain("[sprite] flag_1_star_m: star_full", output);
        Assert.DoesNotContain("[anim] flag_2: menu_flag", output);
        Assert.Contains("[anim] flag_3: menu_flag_unlock", output);
        Assert.Contains("[anim] flag_4: menu_flag_disabled", output);
        Assert.Contains("[anim] flag_5: menu_flag_boss_disabled", output);
        // Tapping a playable flag sets targetLvl, and tapping flag 3 opens the unlock window for
        // level 3. Once that window has closed, tapping disabled flag 4 reports the world as
        // locked.
        Lines("tap flag_2");
        Assert.Equal(2, Saving.targetLvl);
        output = Lines("tap flag_3");
        Assert.Contains("[text] unlock_level: -Level 3-", output);
        Assert.True(Menu_LvlSelection.Instance.unlockLvlWindowShowed);
        output = Lines("press Menu_WindowUnlockLvl.Exit", "wait 1", "tap flag_4");
        Assert.Contains("[text] message_header: World locked", output);
    }

    [Fact]
    public void ABossFlagCanBeUnlockedOnceThePreviousLevelIsDone()
    {
        Saved("A13=4");
        // With four levels done, flag 5 offers a boss unlock and flag 4 prints no menu_flag
        // animation.
        var output = Run("map");
        Assert.DoesNotContain("[anim] flag_4: menu_flag", output);
        Assert.Contains("[anim] flag_5: menu_flag_boss_unlock", output);
    }

    [Fact]
    public void TapsOnFlagsAreIgnoredWhileAWindowCoversTheMap()
    {
        Saved("A13=2");
        // While settings are open both taps are dropped: targetLvl stays 0 and no unlock window
        // opens until settings close.
        Run("map", "press Menu_Window_Settings.ShowWindow", "tap flag_2", "tap flag_3");
        Assert.Equal(0, Saving.targetLvl);
        Assert.False(Menu_LvlSelection.Instance.unlockLvlWindowShowed);
        Lines("press Menu_Window_Settings.ExitWindow", "wait 1", "tap flag_2");
        Assert.Equal(2, Saving.targetLvl);
    }

    [Fact]
    public void TheBunnyWalksTheWaypointsAndOnlyItsTargetFlagHides()
    {
        Saved("A13=3");
        // On start the hand hides, and flag 0 hides with the pick sound printed on the very next
        // line.
        var output = Run("map");
        Assert.Contains("[hide] hand", output);
        Assert.Contains("[anim] flag_0: menu_flag_hide" + NewLine + "[sound] sound_pick", output);
        // After tapping flag 3 and five seconds of walking, flag 0 shows again and flags 1 and 2
        // do not hide. The bunny must end exactly on flag 3's position.
        output = Lines("tap flag_3", "wait 5");
        Assert.Contains("[anim] flag_0: menu_flag_show", output);
        Assert.DoesNotContain("[anim] flag_1: menu_flag_hide", output);
        Assert.DoesNotContain("[anim] flag_2: menu_flag_hide", output);
        Assert.Contains("[anim] flag_3: menu_flag_hide" + NewLine + "[sound] sound_pick", output);
        Assert.Equal(Find("flag_3").transform.position, Find("bunny").transform.position);
    }

    [Fact]
    public void TheUnlockWindowOpensALevelForAWatchedAdOrPlaysThePreviousLevel()
    {
        Saved("A13=2");
        // Tapping the locked flag 3 opens the unlock window with an interactable ad button, and
        // the show line prints its price as 200.
        var output = Run("map", "tap flag_3");
        Assert.True(Find("button_ad").GetComponent<Button>().interactable);
        Assert.Contains("price = 200", Lines("show window_unlock"));
        // A watched ad plays flag 3's unlock exit, closes the window and raises completedLvls from
        // 2 to 3.
        output = Lines("press Menu_WindowUnlockLvl.WatchAD", "wait 1");
        Assert.Contains("[ad] rewarded video rewarded_unlock_lvl watched", output);
        Assert.Contains("[anim] flag_3: menu_flag_unlock_exit", output);
        Assert.Contains("[window] window_unlock invisible", output);
        Assert.Equal(3, Saving.completedLvls);
        Assert.False(Menu_LvlSelection.Instance.unlockLvlWindowShowed);
        // Playing the previous level shows the loading screen and loads scene 5. The save must
        // still hold 3 in A13, and activeLvl becomes -1.
        output = Lines("press Menu_WindowUnlockLvl.PlayPreviousLevel", "wait 0.1");
        Assert.Contains("[show] loading_screen", output);
        Assert.Contains("[scene] 5 loaded: nothing to build here, the scene is empty", output);
        Assert.Equal("3", SavedValue("A13"));
        Assert.Equal(-1, Saving.activeLvl);
    }

    [Fact]
    public void SettingsShowVersionAndLanguageToggleSoundsAndOpenLinks()
    {
        var output = Run("map", "press Menu_Window_Settings.ShowWindow", "press Menu_Window_Settings.LanguageWindowOpen");
        Assert.Contains("[text] text_version: - v1.0 -", output);
        Assert.Contains("[text] text_language: English", output);
        Assert.Contains("[window] language_panel visible", output);
        Assert.True(Menu_LvlSelection.Instance.settingsWindowShowed);
        // With music and effects toggled off, the PickLevel press prints no sound at all and the
        // music source is muted.
        output = Lines("press Menu_Window_Settings.LanguageWindowClose", "wait 1", "press Menu_Window_Settings.SetMusicVolume", "press Menu_Window_Settings.SetSFXVolume", "press SoundManager.PickLevel");
        Assert.Contains("[window] language_panel invisible", output);
        Assert.Contains("[sprite] button_music: toggle_off", output);
        Assert.Contains("[sprite] button_sfx: toggle_off", output);
        Assert.DoesNotContain("[sound]", output);
        Assert.True(Find("music").GetComponent<AudioSource>().mute);
        // Turning effects back on makes the next pick print its sound on the line right after the
        // toggle sprite.
        output = Lines("press Menu_Window_Settings.SetSFXVolume", "press SoundManager.PickLevel");
        Assert.Contains("[sprite] button_sfx: toggle_on" + NewLine + "[sound] sound_pick", output);
        output = Lines("press Menu_Window_Settings.Mail", "press Menu_Window_Settings.Twitter", "press Menu_Window_Settings.OpenURL https://example.com/privacy");
        Assert.Contains("[url] mailto:contact@studio.example", output);
        Assert.Contains("[url] http://twitter.com/ExampleDeveloper", output);
        Assert.Contains("[url] https://example.com/privacy", output);
        Lines("press Menu_Window_Settings.ExitWindow");
        Assert.False(Menu_LvlSelection.Instance.settingsWindowShowed);
    }

    [Fact]
    public void TheMessageBoxShowsItsTextsAndEscapeClosesIt()
    {
        // ShowMessage takes a header, a text and whether the close button shows; false here hides
        // message_close.
        var output = Run("map", "press MessageSystem.ShowMessage Hello World false");
        Assert.Contains("[text] message_header: Hello" + NewLine + "[text] message_text: World", output);
        Assert.Contains("[hide] message_close", output);
        Assert.True(Menu_LvlSelection.Instance.messagePanelOpen);
        // Escape pressed right after opening leaves the box open. The Exit press a second later
        // closes it and also hides message_small.
        Lines("key Escape");
        Assert.True(Menu_LvlSelection.Instance.messagePanelOpen);
        output = Lines("wait 1", "press MessageSystemSmall.Exit");
        Assert.Contains("[window] window_message invisible", output);
        Assert.False(Menu_LvlSelection.Instance.messagePanelOpen);
        Assert.Contains("[hide] message_small", output);
        output = Lines("press MessageSystem.ShowMessage Again Text true");
        Assert.Contains("[show] message_close", output);
    }
}
