/*
 * Runs the result scene. With ads disabled the button group moves up at once. Otherwise an
 * interstitial is shown once PlayTime reaches 120 seconds, and if none is due a banner appears
 * after a random delay of 1 to 2 seconds, with the button group moving up at the same time.
 * ButtonGroupUp also reveals the team credit. The scene subscribes to the ads finished event while
 * enabled and shows a banner after each ad. On enable the banner is shown again, at once if the
 * buttons are already up.
 */
using SS.Scene;
using UnityEngine;

public class BaseResultController : Controller
{
    /// <summary>
    /// Compared with INTERSTITIAL_DELAY and set back to 0 when an interstitial is shown.
    /// </summary>
    public static float PlayTime = 0;

    [SerializeField]
    private GameObject m_TeamCredit = null;

    private const float BANNER_TRICK_MIN_TIME = 1f;
    private const float BANNER_TRICK_MAX_TIME = 2f;
    private const float INTERSTITIAL_DELAY = 120f;

    [SerializeField]
    private RectTransform m_ButtonGroup = null;
    [SerializeField]
    private Vector2 m_ButtonGroupPos = new Vector2(0, 100);

    private bool m_ButtonGroupUpFinished = false;

    public override string SceneName()
	{
		return "Result";
	}

    public override void OnActive(Data data)
    {
        base.OnActive(data);

        m_TeamCredit.SetActive(false);
    }

    public override void OnShown()
    {
        base.OnShown();

        if (AdsWrapper.noAds)
        {
            ButtonGroupUp();
        }
        else if (!ShowInterstitial())
        {
            ShowBanner();
        }
    }

    protected virtual void ShowBanner()
    {
        // For example, a delay of 1.4 shows the banner and raises the buttons together after 1.4
        // seconds.
        float delay = Random.Range(BANNER_TRICK_MIN_TIME, BANNER_TRICK_MAX_TIME);

        if (AdsWrapper.instance != null)
        {
            AdsWrapper.instance.ShowBanner(delay);
        }
        // Invoke works by method name, so ButtonGroupUp must keep its name; OnDisable cancels a
        // move still pending.
        Invoke("ButtonGroupUp", delay);
    }

    protected virtual void OnEnable()
    {
        if (AdsWrapper.instance != null)
        {
            AdsWrapper.instance.adsFinishCallback += OnAdsFinished;

            if (m_ButtonGroupUpFinished)
            {
                // The buttons are already in place, so the banner is shown with no delay.
                AdsWrapper.instance.ShowBanner(0f);
            }
            else
            {
                ShowBanner();
            }
        }
    }

    protected virtual void OnDisable()
    {
        CancelInvoke("ButtonGroupUp");

        if (AdsWrapper.instance != null)
        {
            AdsWrapper.instance.adsFinishCallback -= OnAdsFinished;

            // The banner is hidden whenever the scene is disabled, and OnEnable shows it again.
            AdsWrapper.instance.HideBanner();
        }
    }

    protected void ButtonGroupUp()
    {
        m_TeamCredit.SetActive(true);
        m_ButtonGroup.anchoredPosition = m_ButtonGroupPos;
        m_ButtonGroupUpFinished = true;
    }

    protected virtual void OnAdsFinished()
    {
        ShowBanner();
    }	

    public static bool ShowInterstitial()
    {
        // For example, a PlayTime of 130 resets to 0, shows the ad and returns true; a PlayTime of
        // 90 returns false, so the caller shows a banner instead.
        if (PlayTime >= INTERSTITIAL_DELAY)
        {
            PlayTime = 0;
            AdsWrapper.instance.ShowInterstitial();
            return true;
        }
        return false;
    }
}
