/*
 * Wraps server backend calls for a Unity game. One persistent MonoBehaviour runs connection,
 * Facebook setup and authentication, and static helpers send requests and return the results.
 * Authentication runs OnGameSparksConnected, then FBInitCompleted, then either FbLink or
 * DeviceLogin. Both routes fill the shared static user and then call virtual hooks a subclass can
 * override. Nearly every static helper routes its response through
 * platformBase.ExecuteOnMainThread and drops it while platformBase is null. Progress helpers read
 * and write integers addressed by dot-separated paths, and the sync helpers reconcile local values
 * with the server through SetInt. Asset bundle downloads share a static id queue and WWW handle,
 * so a cancel can supersede a pending request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using GameSparks.Unity;
using GameSparks.Platforms;
using LitJson;

/// <summary>
/// Must sit on a GameObject that also carries a PlatformBase component, because Start finds it with
/// GetComponent. The first instance becomes the static singleton and survives scene loads.
/// </summary>
public class GameSparksWrapper : MonoBehaviour
{
    //.Public Delegates
    public delegate void Callback();

    //.Public Users
    public class User
    {
        /// <summary>
        /// Server-side player id, set by DeviceLogin or FbLink. FbLink compares the new id with
        /// this old value to choose between the sync, overwrite and leaderboard hooks.
        /// </summary>
        public string id = null;
        /// <summary>
        /// Facebook user id taken from the current access token. A non-empty value is what
        /// IsLoggedInFb and SubmitLeaderboard treat as linked.
        /// </summary>
        public string fbId = null;
        public string fbName = null;
        /// <summary>
        /// Last account details response that came back without errors; a failed request leaves the
        /// previous value in place.
        /// </summary>
        public AccountDetailsResponse detail = null;
    }
    /// <summary>
    /// Created in Start, so it is null before the first frame has passed; SubmitLeaderboard and
    /// IsLoggedInFb guard against that.
    /// </summary>
    public static User user { get; protected set; }

    //.Staitic Data
    public static PlatformBase platformBase { get; protected set; }
    /// <summary>
    /// Set only by the first Awake; any later copy destroys its own GameObject.
    /// </summary>
    public static GameSparksWrapper instance { get; protected set; }

    //.Public Daily Login Struct
    public class DailyLoginResponse
    {
        /// <summary>
        /// Field names mirror the keys of the DAILY_LOGIN script's JSON, because
        /// JsonMapper.ToObject maps by name. A renamed field would silently keep its default value.
        /// </summary>
        public bool new_day = false;
        public string today_reward = null;
        public int today_reward_quantity = 0;
        public string today = null;
        public RewardDate[] rewarded_dates = null;
        public DailyLoginMeta[] dailylogin_meta = null;
    }

    /// <summary>
    /// Each rewarded date arrives as a JSON object whose members are read into this int dictionary.
    /// </summary>
    public class RewardDate
    {
        public Dictionary<string, int> date = null;
    }
    /// <summary>
    /// One row of the daily reward table: the reward and quantity given for a numbered day.
    /// </summary>
    public class DailyLoginMeta
    {
        public object _id;
        public int day = 0;
        public string reward = null;
        public int quantity = 0;
    }

    //.Public Parameter
    const float TIME_OUT = 15.0f;
    /// <summary>
    /// Invoked at most once, from Update, after TIME_OUT seconds (15) of GS.Available being false.
    /// Neither the timer nor the latch is ever reset.
    /// </summary>
    public Callback onConnectTimeOut = null;
    
    //.Public Callback / Event Handler (New)
    public Callback onDeviceAuthenticationSuccess = null;
    /// <summary>
    /// Invoked when the device authentication response has errors.
    /// </summary>
    public Callback onDeviceAuthenticationFail = null;
    /// <summary>
    /// Invoked by FBLogin as soon as a session exists, before FbLink has heard back from the
    /// server.
    /// </summary>
    public Callback onFbLoginSuccess = null;
    /// <summary>
    /// Invoked by FBLogin when no session results, and also by DeviceLogin after a successful
    /// device authentication.
    /// </summary>
    public Callback onFbLoginFail = null;
    /// <summary>
    /// Invoked when the FacebookConnectRequest response has errors; the local Facebook session is
    /// not touched.
    /// </summary>
    public Callback onFbAuthenticationFail = null;
    public Callback onFbAuthenticationSuccess = null;

    //.Private Parameter
    private float m_Time = 0.0f;
    /// <summary>
    /// Latches true once the timeout fires, so onConnectTimeOut cannot fire twice.
    /// </summary>
    private bool m_TimeOut = false;

    //.Awake
    void Awake()
    {
        // Singleton guard: a second wrapper, for example from reloading the scene that holds one,
        // is destroyed, so the handler below is subscribed only once.
        if (instance == null)
        {
            instance = this;
            // Keeps the wrapper, and with it the connection subscription, alive across scene
            // changes.
            DontDestroyOnLoad(gameObject);

            // Only the surviving instance hooks up the connection handler, which starts the whole
            // login chain.
            GS.GameSparksAvailable += OnGameSparksConnected;
        }
        else
            Destroy(gameObject);
    }

    //Initialize wrapper
    IEnumerator Start()
    {
        // Defers setup by one frame, so until then platformBase and user are null. A response
        // arriving earlier fails the helpers' platformBase check and is dropped.
        yield return 0;
        // Every response path is gated on this. Without a PlatformBase on the GameObject,
        // callbacks are never invoked.
        platformBase = GetComponent<PlatformBase>();
        user = new User();
    }

    //Update
    void Update()
    {
        //Check GS is connected.
        if (GS.Available == false)
        {
            //Count
            if (!m_TimeOut)
            {
                //Count
                m_Time += Time.deltaTime;

                //Check time out.
                if (m_Time >= TIME_OUT)
                {
                    //Set time out.
                    m_TimeOut = true;

                    //Fire callback.
                    if (onConnectTimeOut != null)
                        onConnectTimeOut();
                }
            }
        }
    }

    //.GameSparks

    //.Authentications
    private void OnGameSparksConnected(bool isConnected)
    {
        // A true flag starts the login chain; a false one only logs and ends the loading
        // animation.
        if (isConnected)
        {
            Debug.Log("GameSparks Connected!");

            // If FB.IsInitialized already holds, FBInit is skipped and FBInitCompleted runs
            // directly.
            if (FB.IsInitialized)
                FBInitCompleted();
            else
                FBInit();
        }
        else
        {
            Debug.Log("GameSparks Disconnected!");
            // No authentication follows on this path, so the animation is ended here rather than
            // by a response handler.
            SS.Scene.SceneManager.LoadingAnimation(false);
        }
    }

    /// <summary>
    /// Passes FBInitCompleted as the completion callback. The chain continues from there whether or
    /// not init worked, because FBInitCompleted checks IsInitialized again.
    /// </summary>
    private void FBInit()
    {
        FB.Init(this.FBInitCompleted);
    }

    /// <summary>
    /// Chooses the authentication route: an existing FB.IsLoggedIn session goes straight to FbLink,
    /// otherwise the player is authenticated by device.
    /// </summary>
    private void FBInitCompleted()
    {
        if (FB.IsInitialized)
        {
            if (FB.IsLoggedIn)
                FbLink();
            else
                DeviceLogin();
        }
        else
        {
            Debug.Log("Facebook Init Failed!");
            // Neither authentication runs on this path, so user.id stays unset and IsLoggedInFb
            // stays false.
            SS.Scene.SceneManager.LoadingAnimation(false);
        }
    }

    /// <summary>
    /// Authenticates by device with the fixed display name "Unknown". On success it sets user.id
    /// and then runs, in this order: OnSyncData, onFbLoginFail, an account details request,
    /// OnAuthenticationSuccess, onDeviceAuthenticationSuccess and analytics logging. The details
    /// request is asynchronous, so the later steps do not wait for OnGetAccountDetails.
    /// </summary>
    private void DeviceLogin()
    {
        new DeviceAuthenticationRequest()
            .SetDisplayName("Unknown")
            .Send((auth_response) =>
            {
                // Without platformBase the response is discarded: no user id, no events, and the
                // loading animation keeps its current state.
                if (platformBase != null)
                {
                    // Runs the handler through ExecuteOnMainThread, so the hooks and game events
                    // fire from Unity's main thread.
                    platformBase.ExecuteOnMainThread(() =>
                    {
                        if (!auth_response.HasErrors)
                        {
                            // Device login simply takes the returned id; unlike FbLink, it does
                            // not compare it with an earlier one.
                            user.id = auth_response.UserId;

                            //.Sync data
                            OnSyncData();

                            //.Fire event.
                            if (onFbLoginFail != null)
                                onFbLoginFail();

                            //.Account detail
                            GetAccountDetails((AccountDetailsResponse response, bool ok) =>
                            {
                                //.Check
                                if (ok)
                                    user.detail = response;

                                //.Callback
                                OnGetAccountDetails(response);
                            });

                            //.On Authentication Success
                            OnAuthenticationSuccess();

                            //.Fire event.
                            if (onDeviceAuthenticationSuccess != null)
                                onDeviceAuthenticationSuccess();

                            //.Log event.
                            OnLogEventAuthenticationAnalytics("Device");
                        }
                        else
                        {
                            // Logs the raw error JSON and leaves user unchanged.
                            Debug.LogWarning(auth_response.Errors.JSON);
                            if (onDeviceAuthenticationFail != null)
                                onDeviceAuthenticationFail();
                        }

                        // Runs on success and on failure alike, ending the loading animation
                        // either way.
                        SS.Scene.SceneManager.LoadingAnimation(false);
                    });
                }
            });
    }

    //..Facebook Login
    public void FBLogin()
    {
        // FB is initialized only after a successful server connection in OnGameSparksConnected, so
        // a false IsInitialized here is reported as no internet.
        if (FB.IsInitialized)
        {
            //.Show loading animation.
            SS.Scene.SceneManager.LoadingAnimation(true);

            //.Request login FB.
            var perms = new List<string>() { "public_profile", "email", "user_friends" };
            // Asks for the three listed read permissions. Success is judged afterwards by
            // FB.IsLoggedIn rather than by the result, so any outcome that leaves no session
            // counts as failure.
            FB.LogInWithReadPermissions(perms: perms, callback: (result) =>
           {
               // The loading animation stays on here; FbLink ends it once the server answers.
               if (FB.IsLoggedIn)
               {
                   //..Flag
                   if (onFbLoginSuccess != null)
                       onFbLoginSuccess();

                   //..Fb GameSparks Link
                   FbLink();
               }
               else
               {
                   Debug.LogWarning("Facebook Login Failed:" + result.Error);
                   if (onFbLoginFail != null)
                       onFbLoginFail();
                   //End loading
                   SS.Scene.SceneManager.LoadingAnimation(false);
               }
           });
        }
        else
        {
            // Localizes.GetString looks up the message by key, and the popup offers only OK.
            PopupData popup_data = new PopupData(Localizes.GetString("INTERNET_REQUIRED_TO_CONNECT_FB"), PopupType.OK);
            SS.Scene.SceneManager.Popup("Popup", popup_data);
        }
    }

    /// <summary>
    /// Sends the current Facebook token to the server, which should switch to an account already
    /// tied to that token when possible and otherwise link it to the current player. The returned
    /// id, compared with user.id, picks one hook: empty means OnSyncData, different means
    /// OnOverwriteData, and equal means only OnSubmitAllLeaderboards. The shared steps then run as
    /// in DeviceLogin.
    /// </summary>
    private void FbLink()
    {
        // Callers reach here only once FB.IsLoggedIn holds, so CurrentAccessToken carries the
        // token being sent.
        new FacebookConnectRequest()
            .SetSyncDisplayName(true)
            .SetAccessToken(AccessToken.CurrentAccessToken.TokenString)
            .SetDoNotLinkToCurrentPlayer(false)
            .SetSwitchIfPossible(true)
            .Send((fbauth_response) =>
            {
                if (platformBase != null)
                {
                    platformBase.ExecuteOnMainThread(() =>
                    {
                        if (!fbauth_response.HasErrors)
                        {
                            // Kept in a local so the previous user.id is still there for the
                            // comparison below.
                            string userId = fbauth_response.UserId;
                            // The Facebook id comes from the local token, not from the server
                            // response.
                            user.fbId = AccessToken.CurrentAccessToken.UserId;
                            user.fbName = fbauth_response.DisplayName;

                            // Example: after a device login, user.id holds the device account's
                            // id. If the token linked to that same account, the ids match and only
                            // leaderboards are submitted. If the server switched to another
                            // account, they differ and local data is overwritten.
                            if(string.IsNullOrEmpty(user.id))
                            {
                                //.UserID is empty, sync data.
                                user.id = userId;

                                OnSyncData();
                            }
                            else if (string.Compare(userId, user.id) != 0)
                            {
                                //.UserID don't match, overwrite data.
                                user.id = userId;
                                
                                // user.id is replaced before this hook runs, so OnOverwriteData
                                // already sees the new account's id.
                                OnOverwriteData();
                            }
                            else
                            {
                                //.UserID has not changed, submit leaderboards.
                                OnSubmitAllLeaderboards();
                            }
                            
                            //.Account detail
                            GetAccountDetails((AccountDetailsResponse response, bool ok) =>
                            {
                                //.Check
                                if(ok)
                                    user.detail = response;

                                //.Callback
                                OnGetAccountDetails(response);
                            });
                            
                            //.On Authentication Success
                            OnAuthenticationSuccess();

                            //.Fire event.
                            if (onFbAuthenticationSuccess != null)
                                onFbAuthenticationSuccess();

                            //.Log event.
                            OnLogEventAuthenticationAnalytics("Facebook");
                        }
                        else
                        {
                            // user.fbId and fbName keep their earlier values, so IsLoggedInFb
                            // reflects the last successful link.
                            Debug.LogWarning(fbauth_response.Errors.JSON);
                            if (onFbAuthenticationFail != null)
                                onFbAuthenticationFail();
                        }
                        
                        //.End loading
                        SS.Scene.SceneManager.LoadingAnimation(false);
                    });
                }
            });
    }

    //..Callbacks
    protected virtual void OnSyncData()
    { }
    /// <summary>
    /// Called by FbLink after the player moved to a different account; user.id already holds the
    /// new id.
    /// </summary>
    protected virtual void OnOverwriteData()
    { }
    /// <summary>
    /// Called by FbLink when the linked account is the one already in use.
    /// </summary>
    protected virtual void OnSubmitAllLeaderboards()
    { }
    /// <summary>
    /// Receives the account details response even when it has errors; user.detail has already been
    /// updated if it succeeded.
    /// </summary>
    protected virtual void OnGetAccountDetails(AccountDetailsResponse response)
    { }
    /// <summary>
    /// Runs after the id-based hook and before the success events on both login routes.
    /// </summary>
    protected virtual void OnAuthenticationSuccess()
    { }
    /// <summary>
    /// Receives "Device" or "Facebook", depending on which route authenticated.
    /// </summary>
    protected virtual void OnLogEventAuthenticationAnalytics(string type)
    { }
    
    //.Friends
    public static void FriendList(Action<GSEnumerable<ListGameFriendsResponse._Player>> callback)
    {
        // Unlike most helpers here, this one has no success flag; callers get response.Friends as
        // it is.
        new ListGameFriendsRequest().Send((response) =>
            {
                // If the callback, platformBase or response is null, the callback is never
                // invoked.
                if (platformBase != null && callback != null && response != null)
                {
                    platformBase.ExecuteOnMainThread(() =>
                    {
                        callback(response.Friends);
                    });
                }
            });
    }

    //.Progress
    public static Dictionary<string, int> ConvertIntBaseData(IDictionary<string, object> data)
    {
        // Used by GetIntDictionaryData to turn a GSData map into plain ints.
        Dictionary<string, int> converted = new Dictionary<string, int>();

        foreach (KeyValuePair<string, object> d in data)
        {
            // Convert.ToInt32 rounds doubles half to even (2.5 gives 2, 3.5 gives 4), turns a null
            // value into 0, and throws on a non-numeric string.
            converted.Add(d.Key, Convert.ToInt32(d.Value));
        }

        return converted;
    }

    /// <summary>
    /// Sends the id to PROGRESS_QUERY_BY_ID with an empty PATH and returns the first entry of the
    /// script's "data" list.
    /// </summary>
    public static void QueryProgress(string id, Action<GSData, bool> callback)
    {
        new LogEventRequest().SetEventKey("PROGRESS_QUERY_BY_ID").SetEventAttribute("ID", id).SetEventAttribute("PATH", string.Empty)
            .Send((response) =>
        {
            if (platformBase != null && callback != null && response != null)
            {
                platformBase.ExecuteOnMainThread(() =>
                {
                    if (response.HasErrors)
                        callback(null, false);
                    else
                    {
                        List<GSData> datas = response.ScriptData.GetGSDataList("data");
                        // Success with an empty list yields (null, true), so only the flag tells
                        // "no data" apart from a failure.
                        callback(datas.Count > 0 ? datas[0] : null, true);
                    }
                });
            }
        });
    }


    //.Account
    public static void GetAccountDetails(Action<AccountDetailsResponse, bool> callback)
    {
        // Unlike the other helpers, this one passes the response even on error, flagged false, so
        // callers can inspect its Errors.
        new AccountDetailsRequest()
            .Send((response) =>
            {
                if (platformBase != null && callback != null && response != null)
                {
                    platformBase.ExecuteOnMainThread(() =>
                    {
                        if (response.HasErrors)
                            callback(response, false);
                        else
                            callback(response, true);
                    });
                }
            });
    }

    //.Client Scrips
    public static void ConsumeGemPack(string gemPackName, int gemPackQuantity, Action<int, bool> callback)
    {
        // Sends the pack name and quantity to CONSUME_GEM_PACK and returns the integer "data" the
        // script produces. The guard also requires ScriptData, so a response without script data
        // never reaches the callback, whether or not it has errors.
        new LogEventRequest().SetEventKey("CONSUME_GEM_PACK")
            .SetEventAttribute("GEM_PACK_NAME", gemPackName).SetEventAttribute("GEM_PACK_QUANTITY", gemPackQuantity)
            .Send((response) =>
            {
                if (platformBase != null && response != null && response.ScriptData != null)
                {
                    platformBase.ExecuteOnMainThread(() =>
                    {
                        if (response.HasErrors)
                            callback(0, false);
                        else
                            callback(response.ScriptData.GetInt("data").Value, true);
                    });
                }
            });
    }
    /// <summary>
    /// Returns the achievement list, or (null, false) when the response has errors.
    /// </summary>
    public static void ListAchievement(Action<GSEnumerable<ListAchievementsResponse._Achievement>, bool> callback)
    {
        new ListAchievementsRequest().Send((response) =>
           {
               if (platformBase != null && callback != null && response != null)
               {
                   platformBase.ExecuteOnMainThread(() =>
                   {
                       if (response.HasErrors)
                           callback(null, false);
                       else
                           callback(response.Achievements, true);
                   });
               }
           });
    }

    /// <summary>
    /// The first flag is the script's boolean "data", the second whether the request succeeded;
    /// errors give (false, false). The script must return "data", because .Value on a missing
    /// nullable throws.
    /// </summary>
    public static void AwardAchievement(string achievementName, Action<bool, bool> callback)
    {
        new LogEventRequest().SetEventKey("AWARD_ACHIEVEMENT")
            .SetEventAttribute("ACHIEVEMENT_NAME", achievementName)
            .Send((response) =>
            {
                if (platformBase != null && callback != null && response != null)
                {
                    platformBase.ExecuteOnMainThread(() =>
                    {
                        if (response.HasErrors)
                            callback(false, false);
                        else
                            callback(response.ScriptData.GetBoolean("data").Value, true);
                    });
                }
            });
    }

    /// <summary>
    /// Always pays in the "gem" currency and returns the whole response on success, so callers can
    /// read what was bought.
    /// </summary>
    public static void BuyVirtualGoods(string shortCode, int quantity, Action<BuyVirtualGoodResponse, bool> callback)
    {
        new BuyVirtualGoodsRequest()
            .SetCurrencyShortCode("gem")
            .SetShortCode(shortCode)
            .SetQuantity(quantity)
            .Send((response) =>
            {
                if (platformBase != null && callback != null && response != null)
                {
                    platformBase.ExecuteOnMainThread(() =>
                    {
                        if (response.HasErrors)
                            callback(null, false);
                        else
                            callback(response, true);
                    });
                }
            });

    }

    /// <summary>
    /// Returns the count HAS_VGOODS puts in "data". Errors give (0, false), so only a true flag
    /// makes a zero count real.
    /// </summary>
    public static void HasVirtualGoods(string shortCode, Action<int, bool> callback)
    {
        new LogEventRequest().SetEventKey("HAS_VGOODS")
            .SetEventAttribute("GOODS_NAME", shortCode)
            .Send((response) =>
            {
                if (platformBase != null && callback != null && response != null)
                {
                    platformBase.ExecuteOnMainThread(() =>
                    {
                        if (response.HasErrors)
                            callback(0, false);
                        else
                            callback(response.ScriptData.GetInt("data").Value, true);
                    });
                }
            });
    }

    /// <summary>
    /// Parses the "data" object with Unity's JsonUtility into RewardData, which fills only the
    /// fields RewardData declares as serializable.
    /// </summary>
    public static void GetBox2Info(Action<RewardData, bool> callback)
    {
        new LogEventRequest().SetEventKey("WATCH_BOX2_INFO")
            .Send((response) =>
            {
                if (platformBase != null && callback != null && response != null)
                {
                    platformBase.ExecuteOnMainThread(() =>
                    {
                        if (response.HasErrors)
                            callback(null, false);
                        else
                            callback(JsonUtility.FromJson<RewardData>(response.ScriptData.GetGSData("data").JSON), true);
                    });
                }
            });
    }

    /// <summary>
    /// Same parsing as GetBox2Info, against the OPEN_WATCH_BOX_2 event.
    /// </summary>
    public static void OpenBox2(Action<RewardData, bool> callback)
    {
        new LogEventRequest().SetEventKey("OPEN_WATCH_BOX_2")
            .Send((response) =>
            {
                if (platformBase != null && callback != null && response != null)
                {
                    platformBase.ExecuteOnMainThread(() =>
                    {
                        if (response.HasErrors)
                            callback(null, false);
                        else
                            callback(JsonUtility.FromJson<RewardData>(response.ScriptData.GetGSData("data").JSON), true);
                    });
                }
            });
    }


    /// <summary>
    /// Sets the local clock first, so TimeUtils.ServerNow has a value while the request is pending.
    /// It then replaces that with the server's millisecond timestamp on success, or resets it to
    /// local time on error.
    /// </summary>
    public static void GetServerTime(Action<bool> callback = null)
    {
        TimeUtils.ServerNow.SetLocalTime();

        new LogEventRequest().SetEventKey("GET_SERVER_TIME")
            .Send((response) =>
            {
                // The callback is optional here: a null callback only skips the notification, and
                // the clock is still updated.
                if (platformBase != null && response != null)
                {
                    platformBase.ExecuteOnMainThread(() =>
                    {
                        if (!response.HasErrors)
                        {
                            // The script returns milliseconds, which
                            // TimeUtils.ToDateTimeByMilliseconds turns into a DateTime.
                            double timestamp = response.ScriptData.GetDouble("data").Value;
                            TimeUtils.ServerNow.SetServerTime(TimeUtils.ToDateTimeByMilliseconds(timestamp));

                            if (callback != null)
                                callback(true);
                        }
                        else
                        {
                            TimeUtils.ServerNow.SetLocalTime();

                            if (callback != null)
                                callback(false);
                        }
                    });
                }
            });
    }

    /// <summary>
    /// Reads the progress entry at path and returns its "last_opened" millisecond timestamp as a
    /// DateTime. A missing entry or field still succeeds, with TimeUtils.FirstDate; only an error
    /// response gives false, also with FirstDate.
    /// </summary>
    public static void GetLastOpenedBox(string path, Action<DateTime, bool> callback)
    {
        new LogEventRequest().SetEventKey("PROGRESS_QUERY")
                .SetEventAttribute("PATH", path)
                .Send((response) =>
                {
                    if (platformBase != null && callback != null && response != null)
                    {
                        platformBase.ExecuteOnMainThread(() =>
                        {
                            if (response.HasErrors)
                                callback(TimeUtils.FirstDate, false);
                            else
                            {
                                List<GSData> datas = response.ScriptData.GetGSDataList("data");

                                // A missing or empty list means nothing has been stored under path
                                // yet.
                                if (datas != null && datas.Count > 0)
                                {
                                    if (datas[0].ContainsKey("last_opened"))
                                    {
                                        callback(TimeUtils.ToDateTimeByMilliseconds(datas[0].GetDouble("last_opened").Value), true);
                                    }
                                    else
                                    {
                                        //첫 값은 FirstDate 입니다.
                                        callback(TimeUtils.FirstDate, true);
                                    }
                                }
                                else
                                {
                                    //최초 쿼리시 last_opened 값이 존재하지 않은경우 first date 로 변경
                                    callback(TimeUtils.FirstDate, true);
                                }
                            }
                        });
                    }
                });
    }

    /// <summary>
    /// General form of OpenBox2, with the server event key supplied by the caller.
    /// </summary>
    public static void OpenBox(string eventCode, Action<RewardData, bool> callback)
    {
        new LogEventRequest().SetEventKey(eventCode)
                .Send((response) =>
                {
                    if (platformBase != null && callback != null && response != null)
                    {
                        platformBase.ExecuteOnMainThread(() =>
                        {
                            if (response.HasErrors)
                                callback(null, false);
                            else
                                callback(JsonUtility.FromJson<RewardData>(response.ScriptData.GetGSData("data").JSON), true);
                        });
                    }
                });
    }

    /// <summary>
    /// Wraps a single key and score into the dictionary overload.
    /// </summary>
    public static void SubmitLeaderboard(string scoreKey, int score, Action<LogEventResponse> callback = null)
    {
        SubmitLeaderboard(new Dictionary<string, int>() { { scoreKey, score } }, callback);
    }
    /// <summary>
    /// Sends every pair as an attribute of one SUBMIT_SCORE event, but only for Facebook-linked
    /// users. Without an fbId the callback, if any, gets null at once, synchronously. A null user
    /// returns without any callback.
    /// </summary>
    public static void SubmitLeaderboard(Dictionary<string, int> dict, Action<LogEventResponse> callback = null)
    {
        if (user == null)
            return;

        // Example: a device-only player has an empty fbId, so nothing is sent and callback(null)
        // runs immediately.
        if (!string.IsNullOrEmpty(user.fbId))
        {
            LogEventRequest request = new LogEventRequest().SetEventKey("SUBMIT_SCORE");

            foreach (KeyValuePair<string, int> pair in dict)
            {
                // Each dictionary key becomes an attribute name on the event.
                request.SetEventAttribute(pair.Key, pair.Value);
            }

            request.Send((response) =>
            {
                if (platformBase != null && callback != null && response != null)
                {
                    platformBase.ExecuteOnMainThread(() =>
                    {
                        callback(response);
                    });
                }
            });
        }
        else
        {
            if (callback != null)
                callback(null);
        }
    }

    /// <summary>
    /// Fetches up to 100 entries from the board: friend true asks for the social board, false for
    /// the global one. There is no error flag; callers get response.Data as it is.
    /// </summary>
    public static void GetLeaderboard(Action<GSEnumerable<LeaderboardDataResponse._LeaderboardData>> callback, bool friend, string shortCode)
    {
        new LeaderboardDataRequest()
            .SetLeaderboardShortCode(shortCode)
            .SetEntryCount(100)
            .SetSocial(friend) //글로벌 / 페이스북 친구
            .Send((response) =>
            {
                if (platformBase != null && callback != null && response != null)
                {
                    platformBase.ExecuteOnMainThread(() =>
                    {
                        callback(response.Data);
                    });
                }
            });
    }

    /// <summary>
    /// Returns the player's rank on one board, read from the response's base data under the short
    /// code.
    /// </summary>
    public static void GetCurrentRank(string shortCode, bool friend, Action<long, bool> callback)
    {
        new GetLeaderboardEntriesRequest()
            .SetLeaderboards(new List<string>() { shortCode })
            .SetSocial(friend)
            .Send((response) =>
            {
                if (platformBase != null && callback != null && response != null)
                {
                    platformBase.ExecuteOnMainThread(() =>
                    {
                        if (response.HasErrors)
                            callback(0, false);
                        else
                        {
                            // A player with no entry on the board gets no data for it.
                            long rank = (response.BaseData.GetGSData(shortCode)?.GetLong("rank") ?? -1);

                            // A missing entry gives (-1, true) and an error gives (0, false), so
                            // callers must check the flag before trusting 0 or -1. Example: a
                            // player who never submitted to the board gets (-1, true).
                            callback(rank, true);
                        }
                    });
                }
            });
    }

    //.Player資料登陸 (SpendMoney)
    public static void SpendMoney(string moneyCode, int quantity, Action<bool, bool> callback)
    {
        // Asks SPEND_MONEY to take quantity of moneyCode. The first flag is the script's boolean,
        // so (false, true) means the request worked but the script returned false.
        new LogEventRequest().SetEventKey("SPEND_MONEY")
            .SetEventAttribute("MONEY_CODE", moneyCode)
            .SetEventAttribute("QUANTITY", quantity)
            .Send((response) =>
            {
                if (platformBase != null && callback != null && response != null)
                {
                    platformBase.ExecuteOnMainThread(() =>
                    {
                        if (response.HasErrors)
                            callback(false, false);
                        else
                            callback(response.ScriptData.GetBoolean("data").Value, true);
                    });
                }
            });
    }

    //.Update Score
    public static void UpdateScore(int level, int unit, int stage, int score, Action<bool, bool> callback = null)
    {
        // Sends level, unit and stage as separate attributes together with the score.
        new LogEventRequest().SetEventKey("UPDATE_SCORE")
            .SetEventAttribute("LEVEL", level)
            .SetEventAttribute("UNIT", unit)
            .SetEventAttribute("STAGE", stage)
            .SetEventAttribute("SCORE", score)
            .Send((response) =>
            {
                if (platformBase != null && callback != null && response != null)
                {
                    platformBase.ExecuteOnMainThread(() =>
                    {
                        if (response.HasErrors)
                            callback(false, false);
                        else
                            callback(response.ScriptData.GetBoolean("data").Value, true);
                    });
                }
            });
    }

    /// <summary>
    /// Parses a "level.unit.stage" path: "2.5.3" sends LEVEL 2, UNIT 5, STAGE 3. Fewer than three
    /// parts throws IndexOutOfRangeException and a non-number throws FormatException, both before
    /// any request is sent.
    /// </summary>
    public static void UpdateScore(string path, int score, Action<bool, bool> callback = null)
    {
        string[] infos = path.Split('.');

        UpdateScore(int.Parse(infos[0]), int.Parse(infos[1]), int.Parse(infos[2]), score, callback);
    }

    //.Query Progress
    public static void QueryProgress(Action<GSData, bool> callback)
    {
        // Same handling as the id overload, but sends PROGRESS_QUERY with no ID attribute. The
        // GSData it returns can be fed to GetIntFromGSData, GetIntDictFromGSData and
        // SyncIntDictData.
        new LogEventRequest().SetEventKey("PROGRESS_QUERY")
            .SetEventAttribute("PATH", string.Empty)
            .Send((response) =>
            {
                if (platformBase != null && callback != null && response != null)
                {
                    platformBase.ExecuteOnMainThread(() =>
                    {
                        if (response.HasErrors)
                            callback(null, false);
                        else
                        {
                            List<GSData> datas = response.ScriptData.GetGSDataList("data");
                            callback(datas.Count > 0 ? datas[0] : null, true);
                        }
                    });
                }
            });
    }

    //.Set Int
    public static void SetInt(string path, int val, Action<bool> callback = null)
    {
        // Writes one integer at a dot path through PROGRESS_UPDATE. The sync helpers call it
        // without a callback, so they never learn whether their writes succeeded.
        new LogEventRequest().SetEventKey("PROGRESS_UPDATE")
            .SetEventAttribute("PATH", path)
            .SetEventAttribute("VAL", val)
            .Send((response) =>
            {
                if (platformBase != null && callback != null && response != null)
                {
                    platformBase.ExecuteOnMainThread(() =>
                    {
                        if (response.HasErrors)
                            callback(false);
                        else
                            callback(true);
                    });
                }
            });
    }

    //..Get Meta Collection
    public static void GetMetaCollection<T>(string metaCollection, Action<List<T>, bool> callback)
    {
        // Deserializes the whole ScriptData JSON with LitJson into BaseGSData<T> and returns its
        // data list, so T's field names must match the keys of the collection's documents.
        new LogEventRequest().SetEventKey("GET_META_COLLECTION")
            .SetEventAttribute("META_COLLECTION", metaCollection)
            .Send((response) =>
            {
                if (platformBase != null && callback != null && response != null)
                {
                    platformBase.ExecuteOnMainThread(() =>
                    {
                        if (response.HasErrors)
                            callback(null, false);
                        else
                            callback(JsonMapper.ToObject<BaseGSData<T>>(response.ScriptData.JSON).data, true);
                    });
                }
            });
    }

    //..GetIntDictionaryData
    public static void GetIntDictionaryData(string path, string last, Action<Dictionary<string,int>,bool> callback)
    {
        // Queries progress at path and returns the int map stored under key last inside the first
        // entry. A missing entry or key gives an empty dictionary with true. Example: first entry
        // {"stars": {"1": 3, "2": 2}} with last "stars" gives {"1": 3, "2": 2}.
        new LogEventRequest().SetEventKey("PROGRESS_QUERY")
            .SetEventAttribute("PATH", path)
            .Send((response) =>
            {
                if (platformBase != null && callback != null && response != null)
                {
                    platformBase.ExecuteOnMainThread(() =>
                    {
                        if (response.HasErrors)
                            callback(null, false);
                        else
                        {
                            // A path with no progress yet comes back as an empty list.
                            List<GSData> datas = response.ScriptData.GetGSDataList("data");
                            GSData data = datas != null && datas.Count > 0 ? datas[0] : null;

                            if (data != null && data.ContainsKey(last))
                            {
                                // Values go through Convert.ToInt32, so a nested object or a
                                // non-numeric string under last throws inside the main-thread
                                // action.
                                callback(ConvertIntBaseData(data.GetGSData(last).BaseData), true);
                            }
                            else
                            {
                                callback(new Dictionary<string, int>(), true);
                            }
                        }
                    });
                }
            });
    }

    //..Downloadable
    private static Queue<int> downloadIds = new Queue<int>();
    /// <summary>
    /// Each call queues a random id. When the downloadable's URL comes back, only the request whose
    /// id is at the head of the queue continues. Because CancelDownload removes the head, it makes
    /// the oldest pending reply be dropped.
    /// </summary>
    public static void RequestDownloadAssetBundle(string shortCode, Hash128 version, Action<AssetBundle, bool> callback)
    {
        int id = new System.Random().Next();
        downloadIds.Enqueue(id);

        // Set before the URL request, so DownLoading is already true while the URL is fetched, not
        // just during the download.
        DownLoading = true;
        DownLoadProgress = 0.0f;

        new GetDownloadableRequest()
            .SetShortCode(shortCode)
            .Send((response) =>
            {
                // Example: requests A then B queue [a, b]. If CancelDownload runs before A's
                // reply, it removes a, so A's reply sees b at the head and is dropped, while B's
                // reply still goes ahead.
                bool cancel = downloadIds.Count == 0 || (downloadIds.Peek() != id);

                if (!cancel)
                {
                    // Removing the id here lets the next queued request's reply pass the head
                    // check.
                    downloadIds.Dequeue();

                    if (platformBase != null && callback != null && response != null)
                    {
                        platformBase.ExecuteOnMainThread(() =>
                        {
                            if (response.HasErrors)
                            {
                                // No coroutine will run after an error, so DownLoading is cleared
                                // here.
                                DownLoading = false;
                                callback(null, false);
                            }
                            else
                            {
                                // The coroutine runs on platformBase's MonoBehaviour, not on this
                                // wrapper.
                                platformBase.StartCoroutine(CoDownloadAssetBundle(response.Url, version, callback));
                            }
                        });
                    }
                }
            });
    }

    /// <summary>
    /// Only the most recent download's handle is kept; CancelDownload disposes of it and clears it.
    /// </summary>
    private static WWW www = null;
    protected static IEnumerator CoDownloadAssetBundle(string url, Hash128 version, Action<AssetBundle, bool> callback)
    {
        www = WWW.LoadFromCacheOrDownload(url, version);

        DownLoading = true;
        DownLoadProgress = 0.0f;

        while (www != null && !www.isDone)
        {
            DownLoadProgress = www.progress;
            yield return 0;
        }

        // After a cancel www is null, so this block is skipped and the callback is never invoked.
        if (www != null)
        {
            DownLoading = false;

            // An empty error string means success, and progress is then pinned to 1.
            if (string.IsNullOrEmpty(www.error))
            {
                DownLoadProgress = 1.0f;
                callback(www.assetBundle, true);
            }
            else
                callback(null, false);
        }
    }

    /// <summary>
    /// Stops an in-flight download and removes the head request id, whichever request that id
    /// belongs to. DownLoading is cleared in every case.
    /// </summary>
    public static void CancelDownload()
    {
        if (www != null && !www.isDone)
        {
            www.Dispose();
            www = null;
        }

        if (downloadIds.Count > 0)
            downloadIds.Dequeue();

        DownLoading = false;
    }

    /// <summary>
    /// Both values are static and shared by every download, and each new request resets them.
    /// </summary>
    public static float DownLoadProgress { get; protected set; }
    public static bool DownLoading { get; protected set; }

    //.Daily Login
    public static void DailyLogin(Action<DailyLoginResponse, bool> callback)
    {
        // Returns the DAILY_LOGIN script's "data" object, mapped into DailyLoginResponse by
        // LitJson.
        new LogEventRequest().SetEventKey("DAILY_LOGIN")
            .Send((response) =>
            {
                if (platformBase != null && callback != null && response != null)
                {
                    platformBase.ExecuteOnMainThread(() =>
                    {
                        if (response.HasErrors)
                            callback(null, false);
                        else
                        {
                            string json = response.ScriptData.GetGSData("data").JSON;
                            DailyLoginResponse data = JsonMapper.ToObject<DailyLoginResponse>(json);
                            callback(data, true);
                        }
                    });
                }
            });
    }

    /// <summary>
    /// Walks a dot path through nested GSData and returns the int at its last segment, or 0 if any
    /// segment is missing. Example: "stage.3.score" descends into "stage", then "3", then reads
    /// "score"; if "3" is absent, the result is 0.
    /// </summary>
    public static int GetIntFromGSData(GSData data, string path)
    {
        string[] pathList = path.Split('.');

        if (pathList.Length == 0)
            return 0;

        GSData crntData = data;
        if (pathList.Length > 1)
        {
            for (int i = 0; i < pathList.Length - 1; i++)
            {
                if (crntData.ContainsKey(pathList[i]))
                {
                    crntData = crntData.GetGSData(pathList[i]);
                }
                else
                {
                    return 0;
                }
            }
        }

        // A stored 0 and a missing key both come back as 0.
        if (crntData.ContainsKey(pathList[pathList.Length - 1]))
            return crntData.GetInt(pathList[pathList.Length - 1]).Value;

        return 0;
    }

    /// <summary>
    /// Unlike GetIntFromGSData, this descends through every segment, so the path names the object
    /// whose members become the dictionary. Any missing segment returns an empty dictionary.
    /// </summary>
    public static Dictionary<string, int> GetIntDictFromGSData(GSData data, string path)
    {
        Dictionary<string, int> dict_int = new Dictionary<string, int>();

        string[] pathList = path.Split('.');

        if (pathList.Length == 0)
            return dict_int;

        GSData crntData = data;
        if (pathList.Length > 0)
        {
            for (int i = 0; i < pathList.Length; i++)
            {
                if (crntData.ContainsKey(pathList[i]))
                {
                    crntData = crntData.GetGSData(pathList[i]);
                }
                else
                {
                    return dict_int;
                }
            }
        }

        IDictionary<string,object> dict = crntData.BaseData;

        foreach(KeyValuePair<string,object> p in dict)
        {
            int val = 0;
            // Values are parsed from their text form, so members that are not whole numbers, such
            // as nested objects or 2.5, are skipped.
            if(int.TryParse(p.Value.ToString(), out val))
            {
                dict_int.Add(p.Key, val);
            }
        }

        return dict_int;
    }

    //.Sync
    public static void SyncIntDictData(ref Dictionary<string, int> localDict, string path, GSData allData, bool minusOneIsHighest = false)
    {
        // Merges local values into the server's values, writing each key where local wins back
        // with SetInt. localDict is then replaced by the merged map, so keys that only the server
        // has are kept.
        Dictionary<string, int> serverDict = GetIntDictFromGSData(allData, path);

        //.Sync
        foreach (KeyValuePair<string, int> pair in localDict)
        {
            // A key the server lacks is always uploaded.
            if (!serverDict.ContainsKey(pair.Key))
            {
                serverDict.Add(pair.Key, pair.Value);
                SetInt(string.Format("{0}.{1}", path, pair.Key), pair.Value);
            }
            else if(minusOneIsHighest)
            {
                // With minusOneIsHighest, only -1 can beat a server value. Local 5 against server
                // 3 keeps 3, while local -1 against server 3 uploads -1.
                if(serverDict[pair.Key] != -1 && pair.Value == -1)
                {
                    serverDict[pair.Key] = pair.Value;
                    SetInt(string.Format("{0}.{1}", path, pair.Key), pair.Value);
                }
            }
            else if (serverDict[pair.Key] < pair.Value)
            {
                // Default rule: the larger value wins. Local 7 against server 4 uploads 7, while
                // local 2 against server 4 keeps 4 with no write.
                serverDict[pair.Key] = pair.Value;
                SetInt(string.Format("{0}.{1}", path, pair.Key), pair.Value);
            }
        }

        // localDict now points at the server-derived dictionary, so callers see server-only keys
        // too.
        localDict = serverDict;
    }

    /// <summary>
    /// Discards the local values and replaces localDict with the map read from allData at path; a
    /// missing path leaves localDict empty.
    /// </summary>
    public static void OverwriteIntDictData(ref Dictionary<string, int> localDict, string path, GSData allData, int defaultVal = 0, bool biggerBetter = true)
    {
        Dictionary<string, int> serverDict = GetIntDictFromGSData(allData, path);

        localDict = serverDict;
    }


    /// <summary>
    /// Compares one local int with serverDict's entry for the path's last segment, or defaultVal if
    /// there is none. With biggerBetter the larger value wins, otherwise the smaller. A winning
    /// server value is copied into localInt, a winning local value is written with SetInt, and
    /// equal values change nothing.
    /// </summary>
    public static void SyncIntData(ref int localInt, string path, Dictionary<string, int> serverDict, int defaultVal = 0, bool biggerBetter = true)
    {
        string[] split = path.Split('.');
        string name = split[split.Length - 1];

        // Example: path "stage.best", local 10, no server entry, defaultVal 0, biggerBetter true:
        // 0 < 10, so SetInt("stage.best", 10) uploads the local value.
        int server = defaultVal;

        if (serverDict.ContainsKey(name))
            server = serverDict[name];

        if (biggerBetter)
        {
            if (localInt < server)
            {
                localInt = server;
            }
            else if (server < localInt)
            {
                SetInt(path, localInt);
            }
        }
        else
        {
            // Lower is better here: local 30 against server 25 takes 25.
            if (localInt > server)
            {
                localInt = server;
            }
            else if (server > localInt)
            {
                SetInt(path, localInt);
            }
        }
    }

    /// <summary>
    /// Copies the server value for the path's last segment into local, leaving local untouched when
    /// the key is absent.
    /// </summary>
    public static void OverwriteIntData(ref int local, string path, Dictionary<string, int> dict)
    {
        string[] split = path.Split('.');
        string name = split[split.Length - 1];

        if (dict.ContainsKey(name))
        {
            local = dict[name];
        }
    }

    public static bool IsLoggedInFb()
    {
        // fbId is set only when FbLink succeeds, so this is true only after a successful link.
        return user != null && !string.IsNullOrEmpty(user.fbId);
    }

    public static void AddGem(int quantity, Action<bool> callback)
    {
        // Reports only whether the ADD_GEMS request succeeded; the script's data is not read.
        new LogEventRequest().SetEventKey("ADD_GEMS")
                   .SetEventAttribute("GEM", quantity)
                   .Send((response) =>
               {
                   if (platformBase != null && callback != null && response != null)
                   {
                       platformBase.ExecuteOnMainThread(() =>
                       {
                           if (response.HasErrors)
                               callback(false);
                           else
                               callback(true);
                       });
                   }
               });
    }
}
