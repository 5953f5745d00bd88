// Stand-in for the Google Mobile Ads SDK (GoogleMobileAds.Api: MobileAds, AdRequest, RewardBasedVideoAd,
// InterstitialAd, Reward, mediation extras; GoogleMobileAdsMediationTestSuite). A plain ad: loading succeeds
// after a frame or two; Show raises the opening / started / rewarded / closed events on the main loop.
// AdErrorEventArgs, AdFailedToLoadEventArgs and CustomNativeEventArgs are in src/GoogleMobileAds/Api.
using System;
using System.Collections.Generic;
using StandIns;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static string AppId { get; private set; }

        public static void Initialize(string appId)
        {
            AppId = appId;
        }
    }

    public class AdRequest
    {
        public List<Mediation.MediationExtras> MediationExtras { get; private set; }

        private AdRequest(Builder builder)
        {
            MediationExtras = new List<Mediation.MediationExtras>(builder.Extras);
        }

        public class Builder
        {
            internal readonly List<Mediation.MediationExtras> Extras = new List<Mediation.MediationExtras>();

            public Builder AddMediationExtras(Mediation.MediationExtras extras)
            {
                Extras.Add(extras);
                return this;
            }

            public AdRequest Build()
            {
                return new AdRequest(this);
            }
        }
    }

    public class Reward : EventArgs
    {
        public string Type { get; set; }
        public double Amount { get; set; }
    }

    public class CustomNativeTemplateAd
    {
    }

    // One loaded-or-not ad and its show sequence.
    public abstract class PlainAd
    {
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        private bool loaded;
        private bool loading;

        public bool IsLoaded()
        {
            return loaded;
        }

        protected void Load()
        {
            if (loading) return;
            loading = true;
            MainLoop.Ensure();
            MainLoop.Post(() =>
            {
                loading = false;
                loaded = true;
                if (OnAdLoaded != null) OnAdLoaded(this, EventArgs.Empty);
            }, 1);
        }

        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            MainLoop.Ensure();
            MainLoop.Post(() =>
            {
                if (OnAdOpening != null) OnAdOpening(this, EventArgs.Empty);
                Played();
            });
            MainLoop.Post(() =>
            {
                if (OnAdClosed != null) OnAdClosed(this, EventArgs.Empty);
            }, 1);
        }

        // What the ad does while it is open.
        protected virtual void Played()
        {
        }
    }

    public class RewardBasedVideoAd : PlainAd
    {
        private static RewardBasedVideoAd instance;
        private int world;

        // One per world (a new world starts with a fresh ad and no handlers).
        public static RewardBasedVideoAd Instance
        {
            get
            {
                int w = MainLoop.World;
                if (instance == null || instance.world != w) instance = new RewardBasedVideoAd { world = w };
                return instance;
            }
        }

        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;

        private RewardBasedVideoAd()
        {
        }

        public void LoadAd(AdRequest request, string adUnitId)
        {
            Load();
        }

        protected override void Played()
        {
            if (OnAdStarted != null) OnAdStarted(this, EventArgs.Empty);
            if (OnAdRewarded != null) OnAdRewarded(this, new Reward { Type = "reward", Amount = 1 });
        }
    }

    public class InterstitialAd : PlainAd
    {
        public string AdUnitId { get; private set; }

        public InterstitialAd(string adUnitId)
        {
            AdUnitId = adUnitId;
        }

        public void LoadAd(AdRequest request)
        {
            Load();
        }

        // Frees the native ad; the stand-in holds nothing native.
        public void Destroy()
        {
        }
    }
}

namespace GoogleMobileAds.Api.Mediation
{
    public abstract class MediationExtras
    {
        public Dictionary<string, string> Extras { get; protected set; }

        protected MediationExtras()
        {
            Extras = new Dictionary<string, string>();
        }
    }
}

namespace GoogleMobileAds.Api.Mediation.Vungle
{
    public class VungleRewardedVideoMediationExtras : MediationExtras
    {
        public void SetAllPlacements(string[] placements)
        {
            Extras["all_placements"] = string.Join(",", placements);
        }
    }
}

namespace GoogleMobileAdsMediationTestSuite.Api
{
    public static class MediationTestSuite
    {
        // The test suite is a screen of the real SDK; there is none here, so nothing is shown.
        public static void Show(string appId)
        {
        }
    }
}
