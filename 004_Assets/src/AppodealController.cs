/*
 * Wraps the Appodeal rewarded video ads for the game. Init sets logging, test mode and permission
 * checks, starts the SDK for rewarded video and registers this component, so the on… callbacks
 * below reach it only after Init. All three show methods check canShow, log an "AdImpressions"
 * event and show a video. Two of them also set a flag and keep a callback, which lets
 * onRewardedVideoFinished tell which flow started the video. When neither flag is set, the generic
 * reward runs with the type last stored by ShowRewardedVideo.
 */
using System;
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;
using AppodealAds.Unity.Unity;
using JaltaBex.Client;
using JaltaBex.Shared.Dto.Entity;
using Facebook.Unity;
using UnityEngine;
using Action = System.Action;

public class AppodealController : MonoBehaviour, IRewardedVideoAdListener
{
    private string appKey = "YOUR_APPODEAL_APP_KEY";
    private string interstitialLabel = "CACHE INTERSTITIAL";

    private AdRewardType _adRewardType = AdRewardType.Bonus;
    private bool loggingToggle = true;

    public void Init()
    {
        if (loggingToggle) {
            Appodeal.setLogLevel(Appodeal.LogLevel.Verbose);
        } else {
            Appodeal.setLogLevel(Appodeal.LogLevel.None);
        }
        // Test ads follow the project's debug setting.
        Appodeal.setTesting(JaltaBexProjectSettings.IsDebug);
        Appodeal.disableLocationPermissionCheck();
        Appodeal.disableWriteExternalStoragePermissionCheck();
        Appodeal.setChildDirectedTreatment(false);
        Appodeal.muteVideosIfCallsMuted(true);

        // Only the rewarded video type is requested, so other ad types are not started here.
        Appodeal.initialize(appKey, Appodeal.REWARDED_VIDEO);

        // Registered after initialize. Every load, show, close, finish and expiry event then comes
        // to the methods of this object.
        Appodeal.setRewardedVideoCallbacks(this);
    }

    /// <summary>
    /// These flags are read by onRewardedVideoFinished, which checks the feed flag before the bonus
    /// flag.
    /// </summary>
    private bool _isBonusM3Video = false;
    private bool _isFeedCharVideo = false;

    private Action _completeM3BonusHandler;
    private Action _completeFeedHandler;

    /// <summary>
    /// When no video can be shown, nothing happens: the handler is not stored and is never called.
    /// </summary>
    public void ShowRewardedVideoBonusM3(Action completeHandler) {
        if (Appodeal.canShow(Appodeal.REWARDED_VIDEO)) {
            GlobalsController.Instance.AnalyticService.SendEvent("AdImpressions");
            _isBonusM3Video = true;

            _completeM3BonusHandler = completeHandler;

            Appodeal.show(Appodeal.REWARDED_VIDEO);
        }
    }

    public void ShowRewardedVideoFeed(Action completeHandler) {
        if (Appodeal.canShow(Appodeal.REWARDED_VIDEO)) {
            GlobalsController.Instance.AnalyticService.SendEvent("AdImpressions");
            _isFeedCharVideo = true;
            _completeFeedHandler = completeHandler;
            Appodeal.show(Appodeal.REWARDED_VIDEO);
        }
    }

    /// <summary>
    /// The reward type is stored before the canShow check, so it changes even when no video is
    /// shown.
    /// </summary>
    public void ShowRewardedVideo(AdRewardType rewardType) {
        _adRewardType = rewardType;
        if (Appodeal.canShow(Appodeal.REWARDED_VIDEO)) {
            GlobalsController.Instance.AnalyticService.SendEvent("AdImpressions");
            Appodeal.show(Appodeal.REWARDED_VIDEO);
        }
    }

    /// <summary>
    /// The SDK is resumed each time the app regains focus.
    /// </summary>
    void OnApplicationFocus(bool hasFocus)
    {
        if (hasFocus) {
            Appodeal.onResume();
        }
    }

    public void onRewardedVideoFailedToLoad() {
        Debug.Log("Rewarded Video failed to load");
    }

    public void onRewardedVideoShown() {
        Debug.Log("Rewarded Video opened");
    }

    /// <summary>
    /// Fires whether or not the video was watched to the end; reward handling lives only in
    /// onRewardedVideoFinished. A video closed before its end clears the per-video flags.
    /// </summary>
    public void onRewardedVideoClosed(bool isFinished) {
        Debug.Log("Rewarded Video closed, finished:" + isFinished);
        if (!isFinished) {
            _isBonusM3Video = false;
            _isFeedCharVideo = false;
        }
    }

    public void onRewardedVideoLoaded(bool precache) {
        Debug.Log("Rewarded Video loaded");
    }

    public void onRewardedVideoFinished(double amount, string name) {
        Debug.Log("Rewarded Video Finished");
        // Example: if a feed video and a bonus video were both started, the first finish runs only
        // the feed handler. The bonus flag stays set and is used at the next finish.
        if (_isFeedCharVideo) {
            _isFeedCharVideo = false;
            if (_completeFeedHandler != null) {
                _completeFeedHandler();
            }
        } else
        if (_isBonusM3Video) {
            _isBonusM3Video = false;
            if (_completeM3BonusHandler != null) {
                _completeM3BonusHandler();
            }
        } else {
            // The generic path grants the ad view for the stored reward type and logs the coin
            // reward as "Gold" credits from "Video".
            GameManager.Instance.AdManager.GetAdView(_adRewardType);
            float amountW = GameManager.Instance.AdManager.GetCoinValueReward();
            GlobalsController.Instance.AnalyticService.LogSpentCreditsEvent("Gold", "Video", amountW);
        }
    }

    public void onRewardedVideoExpired() {
        Debug.Log("onRewardedVideoExpired");
    }
}
