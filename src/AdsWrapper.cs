/*
 * Wraps Google Mobile Ads banner, interstitial and reward-based video ads, plus Unity Ads videos,
 * behind one component that persists across scenes and is reached through the static instance. Ad
 * unit ids and the noAds switch are static and must be set before the request methods run, and
 * most entry points return at once when noAds is true. Callers set adsFinishCallback, which fires
 * when an interstitial closes, when no interstitial is loaded, or when the Unity rewarded video
 * ends with any result.
 */
using UnityEngine;
using GoogleMobileAds.Api;
using UnityEngine.Events;

public class AdsWrapper : MonoBehaviour
{
    public static bool noAds;
    public delegate void AdsFinishedDelegate();
    public static string bannerId;
    public static string videoId;
    public static string interstitialId;

    /// <summary>
    /// Invoked with no arguments, so it never reports whether an ad was completed, skipped or
    /// failed.
    /// </summary>
    public AdsFinishedDelegate adsFinishCallback;
    private static AdsWrapper _instance;
    public static AdsWrapper instance
    {
        get { return _instance; }
        protected set { _instance = value; }
    }

    public bool isShowBanner 
    {
        get;
        protected set;
    }

    /// <summary>
    /// Keeps only the first instance: any later copy destroys its own GameObject, and the survivor
    /// is kept across scene loads.
    /// </summary>
    private void Awake()
    {
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }

        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    private RewardBasedVideoAd rewardBasedVideo;
    private InterstitialAd interstitial;
    private BannerView bannerView;

    // Use this for initialization
    void Start ()
    {
        // RequestRewardBasedVideo and ShowRewardBasedVideo use this field, so they must not run
        // before Start.
        this.rewardBasedVideo = RewardBasedVideoAd.Instance;
    }

    private AdRequest CreateAdRequest()
    {
        return new AdRequest.Builder()
        .Build();
    }

    public void RequestBanner() 
    {
        // Only one banner exists at a time; further calls are ignored until DestroyBanner clears
        // the field.
        if (bannerView == null)
        {
            // Create a smart banner at the bottom of the screen.
            bannerView = new BannerView(bannerId, AdSize.SmartBanner, AdPosition.Bottom);
            // Load a banner ad.
            bannerView.LoadAd(CreateAdRequest());
        }
    }

    public void DestroyBanner()
    {
        if (bannerView != null)
        {
            bannerView.Destroy();
            bannerView = null;
        }
    }

    /// <summary>
    /// If no banner exists yet, this only requests and loads one without showing it, though
    /// isShowBanner is still set true.
    /// </summary>
    public void ShowBanner(float delay = 1)
    {
        if (noAds == true)
            return;
            
        if (bannerView != null) 
        {
            // Invoke runs on scaled time and would not fire while Time.timeScale is 0, so a paused
            // game shows the banner at once.
            if (Time.timeScale > 0)
            {
                Invoke("CoShowBanner", delay);
            }
            else
            {
                CoShowBanner();
            }
        }
        else
        {
            RequestBanner();
        }
        isShowBanner = true;
    }

    void CoShowBanner()
    {
        if (noAds == true)
            return;
        
        if (bannerView != null) 
        {
            bannerView.Show();
        }
    }

    public void HideBanner()
    {
        if (noAds == true)
            return;
        // Cancels a delayed show still pending from ShowBanner, which would otherwise bring the
        // banner back after this hide.
        CancelInvoke("CoShowBanner");
        if (bannerView != null) 
        {
            bannerView.Hide();

        }
        isShowBanner = false;

    }

    //
    // Load and handle RewardBasedVideo ad
    //

    public void RequestRewardBasedVideo()
    {
        if(noAds == true)
            return;

        this.rewardBasedVideo.LoadAd(this.CreateAdRequest(), videoId);
    }

    public void ShowRewardBasedVideo()
    {
        if (noAds == true)
            return;
        
        if (this.rewardBasedVideo.IsLoaded())
        {
            this.rewardBasedVideo.Show();
        }
    }

    public void ShowSkipableUnityVideoAds()
    {
        if (noAds == true)
            return;
        
        if (UnityEngine.Advertisements.Advertisement.IsReady())
        {
			UnityEngine.Advertisements.Advertisement.Show("video");
        }
    }


    public void ShowUnSkipableUnityVideoAds()
    {
        if (noAds == true)
            return;

        UnityEngine.Advertisements.ShowOptions options = new UnityEngine.Advertisements.ShowOptions();
        options.resultCallback = AdCallbackhandler;

        // When Unity Ads is not ready nothing is shown and adsFinishCallback never fires.
        if (UnityEngine.Advertisements.Advertisement.IsReady())
        {
            UnityEngine.Advertisements.Advertisement.Show("rewardedVideo", options);
        }
    }

    void AdCallbackhandler(UnityEngine.Advertisements.ShowResult result)
    {
        switch (result)
        {
            case UnityEngine.Advertisements.ShowResult.Finished:
            case UnityEngine.Advertisements.ShowResult.Skipped:
            case UnityEngine.Advertisements.ShowResult.Failed:
                if (adsFinishCallback != null)
                {
                    adsFinishCallback();
                }
                break;
        }
    }

    // Interstitial
    public void RequestInterstitial()
    {
        if (noAds == true)
            return;

        // An interstitial that has not loaded is unsubscribed, destroyed and rebuilt with a fresh
        // request, while a loaded one is kept for showing.
        if (interstitial != null && !interstitial.IsLoaded())
        {
            interstitial.OnAdClosed -= HandleInterstitialClosed;
            interstitial.Destroy();
            interstitial = null;
        }
        if (interstitial == null)
        {
            this.interstitial = new InterstitialAd(interstitialId);
            interstitial.LoadAd(this.CreateAdRequest());
            this.interstitial.OnAdClosed += HandleInterstitialClosed;
        }
    }



    public void ShowInterstitial()
    {
        if (noAds == true)
            return;
        // When nothing is loaded the callback fires at once so the caller continues without an ad;
        // with noAds set it returns without calling back.
        if (interstitial != null && interstitial.IsLoaded())
        {
            this.interstitial.Show();
        }
        else
        {
            if (adsFinishCallback != null)
            {
                adsFinishCallback();
            }
        }
    }

    /// <summary>
    /// Nothing here requests the next interstitial; that is left to RequestInterstitial.
    /// </summary>
    void HandleInterstitialClosed(object sender, System.EventArgs args)
    {
        if (adsFinishCallback != null)
        {
            adsFinishCallback();
        }
    }
}
