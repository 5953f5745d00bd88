/*
 * Wraps the Google Mobile Ads rewarded-video singleton and one interstitial behind the BaseAd
 * interface. Init must run first: it initializes the SDK, subscribes to the video events and
 * builds the interstitial. LoadAd or LoadInterstitial record the ad id and load callback, and the
 * SDK event handlers later report back through those callbacks and StatManager events. ShowAd or
 * ShowInterstitial store the show callback that receives opening, reward, click and close events.
 * Video and interstitial keep separate current ids but share one show callback, so the most recent
 * show call receives events from both.
 */
using System;
using System.Collections.Generic;
using GoogleMobileAds.Api;
using UnityEngine;

public class AdmobAd : BaseAd
{
    private RewardBasedVideoAd rewardBasedVideo;
    private InterstitialAd _interstitial;

    /// <summary>
    /// Set by LoadAd and reused when a closed video triggers the next load.
    /// </summary>
    private AdPreloadCallback _videoLoadCallback;
    /// <summary>
    /// Set by LoadInterstitial and invoked through onCPAdLoaded when an interstitial finishes
    /// loading.
    /// </summary>
    private AdPreloadCallback _preloadCallback;
    /// <summary>
    /// Shared by both ad kinds and replaced on every ShowAd or ShowInterstitial call.
    /// </summary>
    private AdShowCallback _showCallback;

    /// <summary>
    /// Id reported in interstitial events; it is set before each load and show so the handlers tag
    /// the right ad.
    /// </summary>
    private int _curAdId;
    /// <summary>
    /// Id reported in rewarded-video events; HandleRewardBasedVideoClosed also reuses it for the
    /// reload.
    /// </summary>
    private int _curVideoAdId;

    public AdmobAd()
    {
    }

    public override void Init(string appId)
    {
        base.Init(appId);

        appId = @"ADMOB_APP_ID_PLACEHOLDER";
        MobileAds.Initialize(appId);
        // Handlers are attached once here; a second Init call would subscribe them again and every
        // event would fire twice.
        rewardBasedVideo = RewardBasedVideoAd.Instance;
        rewardBasedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;
        rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
        rewardBasedVideo.OnAdOpening += HandleRewardBasedVideoOpened;
        rewardBasedVideo.OnAdStarted += HandleRewardBasedVideoStarted;
        rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
        rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
        rewardBasedVideo.OnAdLeavingApplication += HandleRewardBasedVideoLeftApplication;

        SetupInterstitial();
    }

    /// <summary>
    /// Builds a request carrying Vungle mediation extras with its placement ids and loads the
    /// shared rewarded video. The result arrives through HandleRewardBasedVideoLoaded or
    /// HandleRewardBasedVideoFailedToLoad.
    /// </summary>
    private void RequestRewardBasedVideo()
    {
        string adUnitId = string.Empty;

        adUnitId = @"ADMOB_REWARDED_AD_UNIT_ID_PLACEHOLDER";

        // create an extras bundle to set the individual placement Ids that
        // Vungle has configured for rewarded video sdk_placements
        GoogleMobileAds.Api.Mediation.Vungle.VungleRewardedVideoMediationExtras extras =
            new GoogleMobileAds.Api.Mediation.Vungle.VungleRewardedVideoMediationExtras();
        extras.SetAllPlacements(new string[] { "ANDROID_PLACEMENT_1", "ANDROID_PLACEMENT_2" });

        AdRequest request = new AdRequest.Builder()
            .AddMediationExtras(extras)
            .Build();

        this.rewardBasedVideo.LoadAd(request, adUnitId);
    }

    void SetupInterstitial()
    {
        string adUnitId = @"ADMOB_INTERSTITIAL_AD_UNIT_ID_PLACEHOLDER";

        // Detach the handlers from the previous interstitial before replacing it, so events from
        // the old object no longer reach this instance.
        if (_interstitial != null)
        {
            _interstitial.OnAdLoaded -= HandleInterstitialOnAdLoaded;
            _interstitial.OnAdFailedToLoad -= HandleInterstitialOnAdFailedToLoad;
            _interstitial.OnAdOpening -= HandleInterstitialOnAdOpened;
            _interstitial.OnAdClosed -= HandleInterstitialOnAdClosed;
            _interstitial.OnAdLeavingApplication -= HandleInterstitialOnAdLeavingApplication;
            _interstitial.Destroy();
        }
        // A new interstitial object is created on every call, and LoadInterstitial calls this
        // before each load.
        _interstitial = new InterstitialAd(adUnitId);
        _interstitial.OnAdLoaded += HandleInterstitialOnAdLoaded;
        _interstitial.OnAdFailedToLoad += HandleInterstitialOnAdFailedToLoad;
        _interstitial.OnAdOpening += HandleInterstitialOnAdOpened;
        _interstitial.OnAdClosed += HandleInterstitialOnAdClosed;
        _interstitial.OnAdLeavingApplication += HandleInterstitialOnAdLeavingApplication;
    }

    void HandleInterstitialOnAdLoaded(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleInterstitialOnAdLoaded event received");

        // Notifies the load callback first, then sends the InterstitialLoaded stat tagged with the
        // current ad id.
        if (_preloadCallback != null && _preloadCallback.onCPAdLoaded != null)
        {
            _preloadCallback.onCPAdLoaded(_curAdId);
        }

        Dictionary<StatEventParam, string> values = new Dictionary<StatEventParam, string>();
        values.Add(StatEventParam.Video_Type, _curAdId.ToString());
        StatManager.instance.Event(StatEvent.InterstitialLoaded, values);
    }

    /// <summary>
    /// A failure is only logged and reported to analytics; no load callback runs, so code waiting
    /// on onCPAdLoaded gets no answer.
    /// </summary>
    void HandleInterstitialOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        MonoBehaviour.print("HandleInterstitialOnAdFailedToLoad event received with message: " + args.Message);

        Dictionary<StatEventParam, string> values = new Dictionary<StatEventParam, string>();
        values.Add(StatEventParam.Video_Type, _curAdId.ToString());
        StatManager.instance.Event(StatEvent.InterstitialLoadFailed, values);
    }

    public void HandleInterstitialOnAdOpened(object sender, EventArgs args)
    {

        MonoBehaviour.print("HandleInterstitialOnAdOpened event received");
        if (_showCallback != null && _showCallback.onShowSuccess != null)
        {
            _showCallback.onShowSuccess(_curAdId);
        }
    }

    void HandleInterstitialOnAdClosed(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleInterstitialOnAdClosed event received");
        // Stores Environment.TickCount, the milliseconds since system start, on AdManager as the
        // moment the last interstitial closed.
        AdManager.instance.closeAdTimer = System.Environment.TickCount;

        Debug.Log("Set Closed Time:" + AdManager.instance.closeAdTimer);

        if (_showCallback != null && _showCallback.onClosed != null)
        {
            _showCallback.onClosed(_curAdId);
        }
    }

    void HandleInterstitialOnAdLeavingApplication(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleAdLeavingApplication event received");
    }

    public void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoLoaded event received");

        if (_videoLoadCallback != null && _videoLoadCallback.onVideoAdLoaded != null)
        {
            _videoLoadCallback.onVideoAdLoaded(_curVideoAdId);
        }

        Dictionary<StatEventParam, string> values = new Dictionary<StatEventParam, string>();
        values.Add(StatEventParam.Video_Type, _curVideoAdId.ToString());
        StatManager.instance.Event(StatEvent.VideoLoaded, values);
    }

    public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {

        MonoBehaviour.print(
            "HandleRewardBasedVideoFailedToLoad event received with message: " + args.Message);

        // As with interstitials, a failed video load only produces the VideoLoadFailed stat and
        // never calls the load callback.
        Dictionary<StatEventParam, string> values = new Dictionary<StatEventParam, string>();
        values.Add(StatEventParam.Video_Type, _curVideoAdId.ToString());
        StatManager.instance.Event(StatEvent.VideoLoadFailed, values);
    }

    public void HandleRewardBasedVideoOpened(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoOpened event received");
    }

    /// <summary>
    /// For videos, show success is signalled when playback starts, not when the ad opens.
    /// </summary>
    public void HandleRewardBasedVideoStarted(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoStarted event received");

        if (_showCallback != null && _showCallback.onShowSuccess != null)
        {
            _showCallback.onShowSuccess(_curVideoAdId);
        }
    }

    public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoClosed event received");

        if (_showCallback != null && _showCallback.onClosed != null)
        {
            _showCallback.onClosed(_curVideoAdId);
        }
        // Closing a video immediately requests the next one with the same id and load callback, so
        // a video stays preloaded.
        LoadAd(_curVideoAdId, _videoLoadCallback);
    }

    public void HandleMediationTestSuiteDismissed(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleMediationTestSuiteDismissed event received");
    }

    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        // The reward type and amount are only logged; callers receive just the ad id.
        string type = args.Type;
        double amount = args.Amount;
        MonoBehaviour.print(
            "HandleRewardBasedVideoRewarded event received for "
                        + amount.ToString() + " " + type);
        if (_showCallback != null && _showCallback.onRewardSuccess != null)
        {
            _showCallback.onRewardSuccess(_curVideoAdId);
        }
    }

    /// <summary>
    /// Leaving the application is reported to callers as a click.
    /// </summary>
    public void HandleRewardBasedVideoLeftApplication(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoLeftApplication event received");

        if (_showCallback != null && _showCallback.onClicked != null)
        {
            _showCallback.onClicked(_curVideoAdId);
        }
    }

    public override void ShowAd(int adId, AdShowCallback showCallback)
    {
        base.ShowAd(adId, showCallback);

        // Id and callback are stored even when nothing is loaded; in that case only a log line is
        // written and no callback fires.
        _curVideoAdId = adId;
        _showCallback = showCallback;

        if (rewardBasedVideo.IsLoaded())
        {
            rewardBasedVideo.Show();
        }
        else
        {
            Debug.Log("not loaded can't show!!!");
        }
    }

    /// <summary>
    /// The id is ignored; this reports whether the single rewarded video is loaded.
    /// </summary>
    public override bool HasVideo(string id)
    {
        return rewardBasedVideo.IsLoaded();
    }

    public override void LoadAd(int adId, AdPreloadCallback preloadCallback)
    {
        base.LoadAd(adId, preloadCallback);
        _curVideoAdId = adId;
        _videoLoadCallback = preloadCallback;

        RequestRewardBasedVideo();
    }

    public override void LoadInterstitial(int adId, AdPreloadCallback preloadCallback)
    {
        base.LoadInterstitial(adId, preloadCallback);
        _preloadCallback = preloadCallback;

        Dictionary<StatEventParam, string> values = new Dictionary<StatEventParam, string>();
        values.Add(StatEventParam.Video_Type, adId.ToString());
        StatManager.instance.Event(StatEvent.RequestInterstitial, values);

        Debug.Log("LoadInterstitial:" + Time.time);

        // A fresh interstitial is built before loading, and _curAdId is set before LoadAd so the
        // loaded and failed handlers tag this id.
        SetupInterstitial();
        _curAdId = adId;
        AdRequest _request = new AdRequest.Builder().Build();
        _interstitial.LoadAd(_request);
    }

    public override void ShowInterstitial(int adId, AdShowCallback showCallback)
    {
        base.ShowInterstitial(adId, showCallback);

        _showCallback = showCallback;
        _curAdId = adId;

        // CallInterstitial counts every attempt; ValidCallInterstitial or InvalidCallInterstitial
        // then splits them by whether an interstitial was loaded.
        StatManager.instance.Event(StatEvent.CallInterstitial);

        if (_interstitial.IsLoaded())
        {
            _interstitial.Show();
            StatManager.instance.Event(StatEvent.ValidCallInterstitial);
        }
        else
        {
            StatManager.instance.Event(StatEvent.InvalidCallInterstitial);
        }
    }

    /// <summary>
    /// The adId is ignored, because only one interstitial exists.
    /// </summary>
    public override bool HasInterstitial(int adId)
    {
        return _interstitial.IsLoaded();
    }
}
