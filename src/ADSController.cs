using UnityEngine;

/// <summary>
/// Rewarded videos from the ad service, and the reward each placement gives once watched.
/// </summary>
public class ADSController : MonoBehaviour
{
    public static ADSController Instance { get { return instance; } }
    private static ADSController instance = null;

    private void Awake()
    {
        instance = this;
    }

    public bool IsAnyRewardedLoaded()
    {
        return Ads.RewardedVideo.IsLoaded();
    }

    public void ShowRewardedVideo(string _placement)
    {
        Ads.RewardedVideo.Show(_placement, watched =>
        {
            if (watched)
                GiveReward(_placement);
        });
    }

    void GiveReward(string _placement)
    {
        if (_placement == "rewarded_unlock_lvl")
            Menu_WindowUnlockLvl.Instance.WatchADReward();
    }
}
