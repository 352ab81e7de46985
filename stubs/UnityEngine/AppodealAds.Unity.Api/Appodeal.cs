// Stand-in for the Appodeal ad network: initialising does nothing, and a rewarded video asked for is reported shown and finished.
using AppodealAds.Unity.Common;
using UnityEngine;

namespace AppodealAds.Unity.Api
{
    public static class Appodeal
    {
        public const int REWARDED_VIDEO = 128;

        public enum LogLevel
        {
            None,
            Debug,
            Verbose
        }

        private static IRewardedVideoAdListener _listener;

        public static void initialize(string appKey, int adTypes)
        {
        }

        public static void setLogLevel(LogLevel logging)
        {
        }

        public static void setTesting(bool test)
        {
        }

        public static void disableLocationPermissionCheck()
        {
        }

        public static void disableWriteExternalStoragePermissionCheck()
        {
        }

        public static void setChildDirectedTreatment(bool value)
        {
        }

        public static void muteVideosIfCallsMuted(bool value)
        {
        }

        public static void onResume()
        {
        }

        public static void setRewardedVideoCallbacks(IRewardedVideoAdListener listener)
        {
            _listener = listener;
        }

        public static bool canShow(int adTypes)
        {
            return adTypes == REWARDED_VIDEO;
        }

        /// <summary>
        /// On the next frame the listener hears that the video was shown, watched to the end and
        /// closed.
        /// </summary>
        public static bool show(int adTypes)
        {
            if (adTypes != REWARDED_VIDEO)
                return false;
            var listener = _listener;
            Engine.AtNextFrame(() =>
            {
                listener?.onRewardedVideoShown();
                listener?.onRewardedVideoFinished(1, "reward");
                listener?.onRewardedVideoClosed(true);
            });
            return true;
        }
    }
}
