/*
 * Free-rewards panel that offers one-time achievements (liking a page, rating, subscribing,
 * sharing, connecting to Facebook) and hides each one the server reports as earned. A tap records
 * a pending achievement code and its reward item, then sends the player to a web page, a share
 * popup or a login. AwardAchievement sends the pending code when the app resumes, when Facebook
 * login succeeds, or when the share popup closes after a share. The backend's achievement-earned
 * message then animates gems from that item, hides it and resizes the scroll content. OnEnable
 * subscribes the handlers and OnDisable removes them.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using GameSparks.Core;
using GameSparks.Api.Responses;
using GameSparks.Api.Messages;
using Facebook.Unity;
using System.IO;

public class BaseStoreFreeController : MonoBehaviour
{
    public const string ACHI_LIKE_FANPAGE = "LikeFanPage";
    public const string ACHI_RATE_5STARS = "Rate5Stars";
    public const string ACHI_SHARE = "Share";
    public const string ACHI_SUBSCRIBE_YOUTUBE = "SubscribeYoutube";
    public const string ACHI_CONNECT_FACEBOOK = "ConnectFacebook";

    [SerializeField] GameObject m_LikeOnFacebook;
    [SerializeField] GameObject m_Rate5Stars;
    [SerializeField] GameObject m_SubscribeYoutube;
    [SerializeField] GameObject m_Share;
    [SerializeField] GameObject m_ConnectFacebook;

    /// <summary>
    /// Static so that the screenshot popup's share button can set it. It is reset before the share
    /// popup opens and again once it has been used.
    /// </summary>
    public static bool shareButtonTapped;
    /// <summary>
    /// Achievement code waiting for an award call. It is cleared when the call returns, so a later
    /// resume does not send it again.
    /// </summary>
    string m_PendingAwardAchievement;

    /// <summary>
    /// Item that the next earned message animates and hides; only the most recent tap is kept.
    /// </summary>
    GameObject m_CurrentRewardItem;

    /// <summary>
    /// Hook for subclasses to animate the awarded gems from the given button; it does nothing here.
    /// </summary>
    protected virtual void OnCreateGemsAnimation(int gem, Transform t)
    {
    }

    void OnEnable()
    {
        if (GameSparksWrapper.instance != null)
        {
            GameSparksWrapper.instance.onFbAuthenticationSuccess += OnFbAuthenticationSuccess;
        }

        AchievementEarnedMessage.Listener += AchievementEarnedMessageHandle;

        // Asks the server again every time the panel is enabled.
        Refresh();
    }

    void OnDisable()
    {
        if (GameSparksWrapper.instance != null)
        {
            GameSparksWrapper.instance.onFbAuthenticationSuccess -= OnFbAuthenticationSuccess;
        }

        AchievementEarnedMessage.Listener -= AchievementEarnedMessageHandle;
    }

    void OnFbAuthenticationSuccess()
    {
        m_PendingAwardAchievement = ACHI_CONNECT_FACEBOOK;
        m_CurrentRewardItem = m_ConnectFacebook;
        AwardAchievement();
    }

    void AchievementEarnedMessageHandle(AchievementEarnedMessage message)
    {
        if (GameSparksWrapper.platformBase != null)
        {
            // The UI work goes through ExecuteOnMainThread; when platformBase is null the message
            // is dropped.
            GameSparksWrapper.platformBase.ExecuteOnMainThread(() =>
            {
                int gem = message.CurrencyAwards.GetInt("gem").Value;
                OnCreateGemsAnimation(gem, m_CurrentRewardItem.GetComponentInChildren<Button>(true).transform);
                m_CurrentRewardItem.SetActive(false);

                ResizeContentOfScrollView();
            });
        }
    }

    void Deactivate5Buttons()
    {
        m_LikeOnFacebook.SetActive(false);
        m_Rate5Stars.SetActive(false);
        m_SubscribeYoutube.SetActive(false);
        m_Share.SetActive(false);
        m_ConnectFacebook.SetActive(false);
    }

    private void Refresh()
    {
        // Every offer starts hidden, so only those the server confirms as unearned appear; if the
        // server call fails, all five stay hidden.
        Deactivate5Buttons();

        SS.Scene.SceneManager.LoadingAnimation(true);
        GameSparksWrapper.ListAchievement((GSEnumerable<ListAchievementsResponse._Achievement> achievements, bool serverOk) =>
        {
            SS.Scene.SceneManager.LoadingAnimation(false);

            if (!serverOk)
            {
                Deactivate5Buttons();
                ResizeContentOfScrollView();

                return;
            }

            // Achievements with other short codes are ignored.
            foreach (ListAchievementsResponse._Achievement achievement in achievements)
            {
                switch (achievement.ShortCode)
                {
                    case ACHI_LIKE_FANPAGE:
                        m_LikeOnFacebook.SetActive(!achievement.Earned.Value);
                        break;

                    case ACHI_RATE_5STARS:
                        m_Rate5Stars.SetActive(!achievement.Earned.Value);
                        break;

                    case ACHI_SUBSCRIBE_YOUTUBE:
                        m_SubscribeYoutube.SetActive(!achievement.Earned.Value);
                        break;

                    case ACHI_SHARE:
                        m_Share.SetActive(!achievement.Earned.Value);
                        break;

                    case ACHI_CONNECT_FACEBOOK:
                        // A player already logged in to Facebook never sees the connect offer,
                        // whatever its earned state.
                        if (GameSparksWrapper.IsLoggedInFb())
                        {
                            m_ConnectFacebook.SetActive(false);
                        }
                        else
                        {
                            m_ConnectFacebook.SetActive(!achievement.Earned.Value);
                        }
                        break;
                }
            }

            ResizeContentOfScrollView();
        });
    }

    void ResizeContentOfScrollView()
    {
        // A coroutine cannot be started on an inactive object, so the resize is skipped in that
        // case.
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(CoResizeContentOfScrollView());
        }
    }

    IEnumerator CoResizeContentOfScrollView()
    {
        // Waits one frame after the SetActive changes before resizing the content.
        yield return null;

        UiUtils.ResizeContentOfScrollView(transform, 1);
    }

    void OnApplicationPause(bool isPaused)
    {
        // A resume is treated as the player coming back from the external page and triggers the
        // pending award; if nothing is pending, nothing happens.
        if (!isPaused)
        {
            AwardAchievement();
        }
    }

    private void AwardAchievement()
    {
        if (!string.IsNullOrEmpty(m_PendingAwardAchievement))
        {
            SS.Scene.SceneManager.LoadingAnimation(true);
            SS.Scene.SceneManager.PreventLoadingAnimation = true;
            GameSparksWrapper.AwardAchievement(m_PendingAwardAchievement, (bool success, bool serverOk) =>
            {
                SS.Scene.SceneManager.PreventLoadingAnimation = false;
                SS.Scene.SceneManager.LoadingAnimation(false);

                // Cleared whether or not the award succeeded.
                m_PendingAwardAchievement = null;
            });
        }
    }

    public void OnOpenButtonTap()
    {
    }

    public void OnWatchButtonTap()
    {
    }

    public void OnLikeButtonTap()
    {
        m_PendingAwardAchievement = ACHI_LIKE_FANPAGE;
        m_CurrentRewardItem = m_LikeOnFacebook;
        Application.OpenURL("http://facebook.com/galrovel");
    }

    public void OnRate5StarsButtonTap()
    {
        m_PendingAwardAchievement = ACHI_RATE_5STARS;
        m_CurrentRewardItem = m_Rate5Stars;
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.galrovel.kanjihero");
    }

    public void OnShareButtonTap()
    {
        StartCoroutine(CoShare());
    }

    public void OnSubscribeButtonTap()
    {
        m_PendingAwardAchievement = ACHI_SUBSCRIBE_YOUTUBE;
        m_CurrentRewardItem = m_SubscribeYoutube;
        Application.OpenURL("https://www.youtube.com/channel/YOUR_CHANNEL_ID");
    }

    public void OnConnectButtonTap()
    {
        // If the Facebook SDK is not initialized, a popup shows the localized internet-required
        // text instead of a login.
        if (FB.IsInitialized)
        {
            GameSparksWrapper.instance.FBLogin();
        }
        else
        {
            SS.Scene.SceneManager.Popup("Popup", new PopupData(Localizes.GetString("INTERNET_REQUIRED_TO_CONNECT_FB"), PopupType.OK, null, null, PopupStyle.TEXT_ONLY));
        }
    }

    IEnumerator CoShare()
    {
        // Loads the bundled share image through WWW and waits for it before using the texture.
        string imageUrl = Path.Combine(Application.streamingAssetsPath, "share.jpg");

        WWW www = new WWW(imageUrl);
        yield return www;

        Texture2D tex = www.texture;
        www.Dispose();

        // Writes to the same path the screen capture uses, so the share popup handles it the same
        // way as a screenshot.
        imageUrl = Path.Combine(Application.persistentDataPath, "screenshot.jpg");

        File.WriteAllBytes(imageUrl, tex.EncodeToJPG());

        var sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0, 0));

        // Reset so that only a share tap made in this popup counts.
        shareButtonTapped = false;
        ScreenshotData data = new ScreenshotData(imageUrl, sprite, null, null);
        data.OnHidden = OnScreenshotHidden;
        SS.Scene.SceneManager.Popup("Screenshot", data);
    }

    void OnScreenshotHidden(SS.Scene.Controller controller)
    {
        // The achievement is awarded only if the player tapped share before closing the popup;
        // closing without sharing leaves the offer in place.
        if (shareButtonTapped)
        {
            m_PendingAwardAchievement = ACHI_SHARE;
            m_CurrentRewardItem = m_Share;
            shareButtonTapped = false;
            AwardAchievement();
        }
    }
}
