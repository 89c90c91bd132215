// Stand-in for the Google Mobile Ads SDK (GoogleMobileAds.Api): prints what is asked of it and answers
// as the service would: a load finishes on a later frame, a banner shows once loaded unless hidden, an
// interstitial that was loaded closes a frame after it is shown.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static void Initialize(string appId)
        {
            Debug.Log("[Ads] initialized " + appId);
        }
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
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class BannerView
    {
        bool loaded, hidden, destroyed;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
        }

        public void LoadAd(AdRequest request)
        {
            SdkLater.Run(() =>
            {
                if (destroyed)
                {
                    return;
                }
                loaded = true;
                Debug.Log("[Ads] banner loaded");
                if (!hidden)
                {
                    Debug.Log("[Ads] banner shown");
                }
            });
        }

        public void Show()
        {
            hidden = false;
            if (loaded)
            {
                Debug.Log("[Ads] banner shown");
            }
        }

        public void Hide()
        {
            hidden = true;
            if (loaded)
            {
                Debug.Log("[Ads] banner hidden");
            }
        }

        public void Destroy()
        {
            destroyed = true;
            if (loaded)
            {
                Debug.Log("[Ads] banner destroyed");
            }
        }
    }

    public class InterstitialAd
    {
        bool loaded, destroyed;
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<EventArgs> OnAdClosed;

        public InterstitialAd(string adUnitId)
        {
        }

        public void LoadAd(AdRequest request)
        {
            SdkLater.Run(() =>
            {
                if (destroyed)
                {
                    return;
                }
                loaded = true;
                Debug.Log("[Ads] interstitial loaded");
                OnAdLoaded?.Invoke(this, EventArgs.Empty);
            });
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        // An interstitial is shown once; IsLoaded is false from then on.
        public void Show()
        {
            if (!loaded)
            {
                return;
            }
            loaded = false;
            Debug.Log("[Ads] interstitial shown");
            SdkLater.Run(() =>
            {
                Debug.Log("[Ads] interstitial closed");
                OnAdClosed?.Invoke(this, EventArgs.Empty);
            });
        }

        public void Destroy()
        {
            destroyed = true;
        }
    }

    public class RewardBasedVideoAd
    {
        public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();
        bool loaded;

        RewardBasedVideoAd()
        {
        }

        public void LoadAd(AdRequest request, string adUnitId)
        {
            SdkLater.Run(() =>
            {
                loaded = true;
                Debug.Log("[Ads] rewarded video loaded");
            });
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        public void Show()
        {
            if (!loaded)
            {
                return;
            }
            loaded = false;
            Debug.Log("[Ads] rewarded video shown");
        }
    }
}
