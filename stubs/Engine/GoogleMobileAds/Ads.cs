// Stand-in for the Google Mobile Ads plug-in (namespace GoogleMobileAds.Api). No ad network here:
// every load ends in the failed-to-load event (no fill), in the next frame on the main thread;
// nothing is shown and nothing rewards.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        private AdRequest()
        {
        }

        /// <summary>
        /// Build takes no options here, while the plug-in's Builder also offers setters such as
        /// AddTestDevice and AddKeyword.
        /// </summary>
        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class AdSize
    {
        private AdSize()
        {
        }

        public static readonly AdSize Banner = new AdSize();
    }

    /// <summary>
    /// Only Bottom exists in this stub, and BannerView ignores both size and position; the
    /// plug-in's enum also has Top, the corners and Center.
    /// </summary>
    public enum AdPosition { Bottom }

    public class AdFailedToLoadEventArgs : EventArgs
    {
    }

    public class Reward : EventArgs
    {
        public string Type { get; internal set; }
        public double Amount { get; internal set; }
    }

    internal static class NoFill
    {
        // Raises the failed-to-load event next frame, to the handlers subscribed by then.
        public static void Report(object sender, Func<EventHandler<AdFailedToLoadEventArgs>> handlers, string what)
        {
            Debug.Log("GoogleMobileAds: " + what + ": no fill");
            EngineHost.RunOnMainThread(() =>
            {
                EventHandler<AdFailedToLoadEventArgs> failed = handlers();
                if (failed != null)
                    failed(sender, new AdFailedToLoadEventArgs());
            });
        }
    }

    public class BannerView
    {
        private readonly string adUnitId;

        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            this.adUnitId = adUnitId;
        }

        public void LoadAd(AdRequest request)
        {
            NoFill.Report(this, () => OnAdFailedToLoad, "banner " + adUnitId);
        }

        public void Show() { }
        public void Hide() { }
        public void Destroy() { }
    }

    public class InterstitialAd
    {
        private readonly string adUnitId;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        public InterstitialAd(string adUnitId)
        {
            this.adUnitId = adUnitId;
        }

        public void LoadAd(AdRequest request)
        {
            NoFill.Report(this, () => OnAdFailedToLoad, "interstitial " + adUnitId);
        }

        public void Show() { }
        public void Destroy() { }
    }

    public class RewardBasedVideoAd
    {
        private static readonly RewardBasedVideoAd instance = new RewardBasedVideoAd();

        public static RewardBasedVideoAd Instance { get { return instance; } }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<Reward> OnAdRewarded;

        private RewardBasedVideoAd()
        {
        }

        public void LoadAd(AdRequest request, string adUnitId)
        {
            NoFill.Report(this, () => OnAdFailedToLoad, "rewarded video " + adUnitId);
        }

        public void Show() { }
    }
}
