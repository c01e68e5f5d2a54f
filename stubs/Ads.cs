// Stand-in for the ad service: no ad is fetched or shown. A rewarded video is always loaded, and
// showing one prints it and reports it watched to its caller.
namespace Ads
{
    public static class RewardedVideo
    {
        public static bool IsLoaded()
        {
            return true;
        }

        public static void Show(string placement, System.Action<bool> onFinished)
        {
            UnityEngine.Engine.Print("[ad] rewarded video " + placement + " watched");
            onFinished(true);
        }
    }
}
