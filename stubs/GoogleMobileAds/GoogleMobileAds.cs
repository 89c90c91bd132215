// Stand-in for the Google Mobile Ads SDK (GoogleMobileAds.Api): prints what is asked of it and answers
// as the service would: a load finishes on a later frame, a banner shows once loaded unless hidden, an
// interstitial that was loaded closes a frame after it is shown.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static void Initialize(string appId) => Debug.Log("[Ads] initialized " + appId);
    }

    public enum AdPosition { Bottom }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class BannerView
    {
        bool loaded, hidden, destroyed;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position) { }

        public void LoadAd(AdRequest request) => SdkLater.Run(() =>
        {
            if (destroyed) return;
            loaded = true;
            Debug.Log("[Ads] banner loaded");
            if (!hidden) Debug.Log("[Ads] banner shown");
        });

        public void Show() { hidden = false; Log("shown"); }
        public void Hide() { hidden = true; Log("hidden"); }
        public void Destroy() { destroyed = true; Log("destroyed"); }
        void Log(string what) { if (loaded) Debug.Log("[Ads] banner " + what); }
    }

    // The state of a full-screen ad: loaded on a later frame unless destroyed first; shown once, so
    // IsLoaded is false from then on.
    class FullScreen
    {
        readonly string kind;
        internal bool loaded, destroyed;
        internal FullScreen(string kind) { this.kind = kind; }

        internal void Load(Action done) => SdkLater.Run(() =>
        {
            if (destroyed) return;
            loaded = true;
            Debug.Log("[Ads] " + kind + " loaded");
            done?.Invoke();
        });

        internal bool Show()
        {
            if (!loaded) return false;
            loaded = false;
            Debug.Log("[Ads] " + kind + " shown");
            return true;
        }
    }

    public class InterstitialAd
    {
        readonly FullScreen ad = new FullScreen("interstitial");
        public event EventHandler<EventArgs> OnAdLoaded, OnAdClosed;

        public InterstitialAd(string adUnitId) { }

        public void LoadAd(AdRequest request) => ad.Load(() => OnAdLoaded?.Invoke(this, EventArgs.Empty));
        public bool IsLoaded() => ad.loaded;
        public void Destroy() => ad.destroyed = true;

        public void Show()
        {
            if (ad.Show()) SdkLater.Run(() =>
            {
                Debug.Log("[Ads] interstitial closed");
                OnAdClosed?.Invoke(this, EventArgs.Empty);
            });
        }
    }

    public class RewardBasedVideoAd
    {
        public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();
        readonly FullScreen ad = new FullScreen("rewarded video");

        RewardBasedVideoAd() { }

        public void LoadAd(AdRequest request, string adUnitId) => ad.Load(null);
        public bool IsLoaded() => ad.loaded;
        public void Show() => ad.Show();
    }
}
