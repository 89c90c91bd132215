/*
 * On Start, initializes the Google Mobile Ads SDK and loads a smart banner anchored at the bottom
 * of the screen. It also loads an interstitial that is shown as soon as its loaded event fires.
 */
using System;
using UnityEngine;
using GoogleMobileAds.Api;

public class TestAds : MonoBehaviour
{
    BannerView bannerView;
    InterstitialAd interstitial;
    public void Start()
    {
        string appId = "YOUR_ADMOB_APP_ID";
        MobileAds.Initialize(appId);
        RequestBanner();
        RequestInterstitial();
    }

    private void RequestBanner()
    {
        string adUnitId = "YOUR_BANNER_AD_UNIT_ID";
        bannerView = new BannerView(adUnitId, AdSize.SmartBanner, AdPosition.Bottom);

        AdRequest request = new AdRequest.Builder().Build();

        this.bannerView.LoadAd(request);
    }

    private void RequestInterstitial()
    {
        string adUnitId = "YOUR_INTERSTITIAL_AD_UNIT_ID";

        interstitial = new InterstitialAd(adUnitId);
        AdRequest request = new AdRequest.Builder().Build();

        // The handler is subscribed before LoadAd, so it is already in place when loading
        // completes.
        interstitial.OnAdLoaded += HandleOnAdLoaded;

        interstitial.LoadAd(request);
    }

    public void HandleOnAdLoaded(object sender, EventArgs args)
    {
        // Show is called only after IsLoaded confirms the ad is ready.
        if (interstitial.IsLoaded())
        {
            interstitial.Show();
        }
    }
}
