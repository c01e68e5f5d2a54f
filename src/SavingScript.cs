/*
 * Keeps progress as public int fields mirrored in PlayerPrefs. On Awake, SyncAll(false) loads
 * every field; SaveAllData writes them all back with SyncAll(true) and then raises
 * saveAllDataEvent. Other scripts read and change the fields through SavingScript.instance.
 * GiftTimer, started in Start, counts timerGift down once a second and raises giftTimerEvent.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// The player's progress, saved in PlayerPrefs and loaded on Awake. Also runs the gift countdown.
/// </summary>
public class SavingScript : MonoBehaviour
{
    public static SavingScript instance;

    public delegate void Delegate();
    public static event Delegate saveAllDataEvent;
    public static event Delegate giftTimerEvent;

    public int coins, carrots, removedADS, carrotDoubler_iap;
    public int chicks, chicksInQueue, chicksMax;
    public int timerGift, giftValue, giftIdx;
    public int gameRated, gameRateCancel;
    public int completedLvls, newBestScore, targetLvl, activeLvl;
    public int musicMuted, sfxMuted;

    // One slot a skin, a level, a world and a level; the sizes come from the scene.
    public int[] unlockedSkins, starsCollected, unlockedLocks, unlockPrice;

    private void Awake()
    {
        instance = this;
        // The arrays must already have their lengths from the scene, because SyncAll loops over
        // them.
        SyncAll(false);
    }

    private void Start()
    {
        StartCoroutine(GiftTimer());
    }

    public void SaveInt(int value, string key)
    {
        PlayerPrefs.SetInt(key, value);
        // Each write is saved at once, so SaveAllData saves once for every key it writes.
        PlayerPrefs.Save();
    }

    public int LoadInt(string key, int defaultValue)
    {
        return PlayerPrefs.GetInt(key, defaultValue);
    }

    public void SaveAllData()
    {
        SyncAll(true);
        if (saveAllDataEvent != null)
            saveAllDataEvent();
    }

    void SyncAll(bool save)
    {
        coins = Sync(save, coins, "A1", 0);
        carrots = Sync(save, carrots, "A2", 0);
        removedADS = Sync(save, removedADS, "A3", 0);
        carrotDoubler_iap = Sync(save, carrotDoubler_iap, "A4", 0);
        chicks = Sync(save, chicks, "A5", 0);
        chicksInQueue = Sync(save, chicksInQueue, "A6", 0);
        chicksMax = Sync(save, chicksMax, "A7", 0);
        timerGift = Sync(save, timerGift, "A8", 0);
        giftValue = Sync(save, giftValue, "A9", 0);
        giftIdx = Sync(save, giftIdx, "A10", 0);
        gameRated = Sync(save, gameRated, "A11", 0);
        gameRateCancel = Sync(save, gameRateCancel, "A12", 0);
        completedLvls = Sync(save, completedLvls, "A13", 0);
        targetLvl = Sync(save, targetLvl, "A14", 0);
        activeLvl = Sync(save, activeLvl, "A15", 0);
        musicMuted = Sync(save, musicMuted, "A16", 0);
        sfxMuted = Sync(save, sfxMuted, "A17", 0);
        // newBestScore defaults to -1, not 0, and Menu_LvlSelection treats -1 as no new score.
        newBestScore = Sync(save, newBestScore, "A29", -1);

        for (int i = 0; i < unlockedSkins.Length; i++)
            unlockedSkins[i] = Sync(save, unlockedSkins[i], "B" + i, i == 0 ? 1 : 0);
        for (int i = 0; i < starsCollected.Length; i++)
            starsCollected[i] = Sync(save, starsCollected[i], "S" + i, 0);
        for (int i = 0; i < unlockedLocks.Length; i++)
            unlockedLocks[i] = Sync(save, unlockedLocks[i], "L" + i, i == 0 ? 1 : 0);
        for (int i = 0; i < unlockPrice.Length; i++)
            unlockPrice[i] = Sync(save, unlockPrice[i], "P" + i, unlockPrice[i]);
    }

    int Sync(bool save, int value, string key, int defaultValue)
    {
        if (save)
        {
            SaveInt(value, key);
            return value;
        }
        // When loading, value is ignored and the stored int or the default is returned.
        return LoadInt(key, defaultValue);
    }

    IEnumerator GiftTimer()
    {
        var wait = new WaitForSeconds(1f);
        while (true)
        {
            yield return wait;
            // timerGift counts down to 0 and stays there, and the event fires every second even at
            // 0; the lowered value lives only in memory until the next SaveAllData.
            if (timerGift > 0)
                timerGift--;
            if (giftTimerEvent != null)
                giftTimerEvent();
        }
    }
}
