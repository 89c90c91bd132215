/*
 * A singleton that persists across scenes and requests daily login data on start and on each
 * resume from pause. It shows the loading animation while the request runs and opens the
 * DailyLogin popup when the request succeeds and either a new day has begun or the caller forces
 * it.
 */
using UnityEngine;
using SS.Scene;

public class BaseDailyLoginManager : MonoBehaviour
{
    public static BaseDailyLoginManager instance { get; protected set; }
    
    protected virtual void Awake()
    {
        // The first instance survives scene loads, and any later copy destroys itself.
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    protected virtual void Start()
    {
        AutoRequest();
    }

    protected virtual void OnApplicationPause(bool isPause)
    {
        if (!isPause)
        {
            AutoRequest();
        }
    }

    /// <summary>
    /// Acts as an override point so subclasses can change when the automatic request happens.
    /// </summary>
    protected virtual void AutoRequest()
    {
        RequestDailyLogin();
    }

    public void RequestDailyLogin(bool showDailyLoginScreenAnyway = false, Data.CallbackDelegate onShown = null, Data.CallbackDelegate onHidden = null)
    {
        SceneManager.LoadingAnimation(true);
        GameSparksWrapper.DailyLogin((dailyLogin, ok)=>
        {
            // Hides the loading animation before checking the result, so a failed request does not
            // leave it showing.
            SceneManager.LoadingAnimation(false);
            if (ok)
            {
                if (showDailyLoginScreenAnyway || dailyLogin.new_day)
                {
                    SceneManager.Popup("DailyLogin", new DailyLoginData(dailyLogin, onShown, onHidden));
                }
            }
        });
    }
}
