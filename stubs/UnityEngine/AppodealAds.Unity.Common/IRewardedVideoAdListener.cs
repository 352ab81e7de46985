// Stand-in for the Appodeal ad network's rewarded video listener.
namespace AppodealAds.Unity.Common
{
    public interface IRewardedVideoAdListener
    {
        void onRewardedVideoLoaded(bool precache);

        void onRewardedVideoFailedToLoad();

        void onRewardedVideoShown();

        void onRewardedVideoFinished(double amount, string name);

        void onRewardedVideoClosed(bool finished);

        void onRewardedVideoExpired();
    }
}
