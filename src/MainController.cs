/*
 * Runs at startup. It sets the language, music, ad IDs and loading scene, and shows the loading
 * animation while two separate results are awaited: the version updater finishing and a login
 * outcome. Each handler sets its own flag, and only the second to arrive loads the Top scene, so
 * the two may finish in either order. A connection timeout counts as an offline login, so the app
 * still moves on without a server.
 */
using SS.Scene;
using UnityEngine;

public class MainController : Controller
{
    public const string MAIN_SCENE_NAME = "Main";

    private VersionUpdater m_VersionUpdater;
    private GameSparksWrapper m_GameSparkWrapper;

    /// <summary>
    /// Both flags must be true before GoToTopScene runs; each is set once by its own handler.
    /// </summary>
    private bool m_UpdateDone = false;
    private bool m_LoginDone = false;

    public override string SceneName()
    {
        return MAIN_SCENE_NAME;
    }

    void OnEnable()
    {
        SceneManager.ShieldColor = Const.SHIELD_COLOR_DEFAULT; 
    }

    private void Start()
    {
        Localizes.SetLanguage("Vietnamese");

        m_VersionUpdater = GetComponent<VersionUpdater>();
        m_VersionUpdater.onRequestFinish += OnUpdateRequestFinish;
        m_VersionUpdater.onDone += OnUpdateDone;

        m_GameSparkWrapper = GameSparksWrapper.instance;
        m_GameSparkWrapper.onDeviceAuthenticationSuccess += OnDeviceAuthenticationSuccess;
        m_GameSparkWrapper.onFbAuthenticationSuccess += OnFbAuthenticationSuccess;
        m_GameSparkWrapper.onConnectTimeOut += OnConnectTimeOut;

        AudioManager.instance.PlayBgm("bgm_POL-wonder-place-short", Const.GAME_BGM_VOLUME_SCALE);

		AdsWrapper.bannerId = "<BANNER_AD_UNIT_ID>";
		AdsWrapper.interstitialId = "<INTERSTITIAL_AD_UNIT_ID>";

        SceneManager.LoadingSceneName = LoadingController.LOADING_SCENE_NAME;
        SceneManager.LoadingAnimation(true);
    }
    
    private void OnDestroy()
    {
        if (m_VersionUpdater != null)
        {
            m_VersionUpdater.onDone -= OnUpdateDone;
        }

        if (m_GameSparkWrapper != null)
        {
            m_GameSparkWrapper.onDeviceAuthenticationSuccess -= OnDeviceAuthenticationSuccess;
            m_GameSparkWrapper.onFbAuthenticationSuccess -= OnFbAuthenticationSuccess;
            m_GameSparkWrapper.onConnectTimeOut -= OnConnectTimeOut;
        }
    }

    /// <summary>
    /// Hides the animation when the update request returns; OnUpdateDone shows it again if login is
    /// still pending.
    /// </summary>
    private void OnUpdateRequestFinish()
    {
        SceneManager.LoadingAnimation(false);
    }

    /// <summary>
    /// If the update finishes first, the animation stays on until a login arrives; if login came
    /// first, the update's completion goes straight to Top.
    /// </summary>
    private void OnUpdateDone()
    {
        m_UpdateDone = true;
        if (!m_LoginDone)
        {
            SceneManager.LoadingAnimation(true);
        }
        else
        {
            GoToTopScene();
        }
    }

    private void OnDeviceAuthenticationSuccess()
    {
        OnGameSparksLogin("Device");
    }

    private void OnFbAuthenticationSuccess()
    {
        OnGameSparksLogin("Facebook");
    }

    /// <summary>
    /// A timeout is reported as an "Offline" login so that startup can finish.
    /// </summary>
    private void OnConnectTimeOut()
    {
        OnGameSparksLogin("Offline");
    }

    private void OnGameSparksLogin(string type)
    {
        // The login type is logged before the update check, so it is recorded even when the scene
        // change has to wait.
        FbaLogEvent.Login(type);
        m_LoginDone = true;
        if (!m_UpdateDone)
        {
            return;
        }
        SceneManager.LoadingAnimation(false);

        GoToTopScene();
    }

    private void GoToTopScene()
    {
        SceneManager.LoadScene("Top", null);
    }
}
