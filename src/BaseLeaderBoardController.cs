/*
 * Runs a leaderboard scene: OnActive takes the board short code and score key from the
 * LeaderBoardData it receives, or wraps the defaults in a new one, and calls Refresh one frame
 * later. Refresh hides the loading animation, then updates the player's own rank line and rebuilds
 * the rows, both for friends or everyone according to the friend toggle. Toggling friends and a
 * Facebook authentication success both lead back to Refresh. Rows are clones of the item prefab
 * parented to the grid and kept in m_List, so each rebuild destroys the previous rows and resizes
 * the content to fit. Subclasses supply the title, per-level codes and score totals through
 * virtual hooks.
 */
using System.Collections;
using System.Collections.Generic;
using GameSparks.Api.Responses;
using GameSparks.Core;
using SS;
using SS.Scene;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BaseLeaderBoardController : Controller
{
    [SerializeField]
    private BaseLeaderBoardItem m_ItemPrefab = null;
    [SerializeField]
    private RectTransform m_Content = null;
    [SerializeField]
    private GridLayoutGroup m_Grid = null;
    [SerializeField]
    private TextMeshProUGUI m_RankLabel = null;
    [SerializeField]
    private TextMeshProUGUI m_LoginHelpText = null;
    [SerializeField]
    private TextMeshProUGUI m_Rank = null;
    [SerializeField]
    private TextMeshProUGUI m_TitleText = null;
    [SerializeField]
    private Toggle m_FriendToggle = null;

    /// <summary>
    /// Holds the short code and score key for this showing; built in OnActive, from the passed data
    /// or from the defaults.
    /// </summary>
    protected LeaderBoardData m_Data = null;
    /// <summary>
    /// The default short code and score key are used only when OnActive receives null data.
    /// </summary>
    private string m_ShortCode = "LEADERBOARD_MEANING";
    private string m_ScoreKey = "SCORE_MEANING";

    /// <summary>
    /// The rows now on screen; DestroyList empties it before each rebuild.
    /// </summary>
    private List<BaseLeaderBoardItem> m_List = new List<BaseLeaderBoardItem>();

    public override string SceneName()
    {
        return "LeaderBoard";
    }

    public override void OnActive(SS.Scene.Data data)
    {
        base.OnActive(data);

        if (data != null)
        {
            // The data must be a LeaderBoardData, because the direct cast throws for any other
            // type.
            m_Data = (LeaderBoardData)data;
            m_ShortCode = m_Data.shortCode;
            m_ScoreKey = m_Data.scoreKey;
            // The title is set only when data is passed; with null data the label keeps its
            // current text.
            m_TitleText.text = GetTitleText();
        }
        else
        {
            m_Data = new LeaderBoardData(m_ShortCode, m_ScoreKey);
        }

        StartCoroutine(CoUpdateLeaderboardAndRank());
    }

    /// <summary>
    /// Subscribes while enabled and unsubscribes in OnDisable, so a disabled scene is not
    /// refreshed; if the wrapper instance does not exist at enable time, no subscription is made.
    /// </summary>
    protected virtual void OnEnable()
    {
        if (GameSparksWrapper.instance != null)
        {
            GameSparksWrapper.instance.onFbAuthenticationSuccess += OnFbAuthenticationSuccess;
        }
    }

    protected virtual void OnDisable()
    {
        if (GameSparksWrapper.instance != null)
        {
            GameSparksWrapper.instance.onFbAuthenticationSuccess -= OnFbAuthenticationSuccess;
        }
    }

    /// <summary>
    /// For example, level 0 gives "SCORE_LEADERBOARD" and level 2 gives "SCORE_LEADERBOARD_N2".
    /// </summary>
    protected virtual string GetShortCode(int level)
    {
        return level == 0 ? "SCORE_LEADERBOARD" : string.Format("SCORE_LEADERBOARD_N{0}", level);
    }

    /// <summary>
    /// For example, level 0 gives "SCORE" and level 3 gives "SCORE_N3".
    /// </summary>
    protected virtual string GetScoreKey(int level)
    {
        return level == 0 ? "SCORE" : string.Format("SCORE_N{0}", level);
    }

    protected virtual string GetTitleText()
    {
        return string.Empty;
    }

    protected virtual int GetTotalScore()
    {
        return 0;
    }

    protected virtual int GetTotalScoreByLevel(int level)
    {
        return 0;
    }

    private IEnumerator CoUpdateLeaderboardAndRank()
    {
        // Refresh runs on the next frame, after OnActive has returned.
        yield return 0;

        Refresh();
    }

    protected virtual void OnFbAuthenticationSuccess()
    {
        // With the default ReSubmit the animation is shown only briefly, because Refresh hides it
        // at its start; an override that resubmits asynchronously keeps it visible until it
        // reaches Refresh.
        SceneManager.LoadingAnimation(true);
        ReSubmitScoreOnFbAuthenticationSuccess();

        if (AvatarGroup.instance != null)
        {
            AvatarGroup.instance.SetImage();
        }		
    }

    protected virtual void ReSubmitScoreOnFbAuthenticationSuccess()
    {
        Refresh();
    }

    protected virtual void Refresh()
    {
        SceneManager.LoadingAnimation(false);
        UpdateRankText(m_FriendToggle.isOn);
        UpdateLeaderboard(m_FriendToggle.isOn);
    }

    public void OnFriendToggleChanged(bool isOn)
    {
        Refresh();
    }

    public void UpdateRankText(bool friend)
    {
        // A player who is not logged in gets the help text and no rank row, and no server request
        // is made.
        bool isLoggedInFb = GameSparksWrapper.IsLoggedInFb();

        if (!isLoggedInFb)
        {
            m_LoginHelpText.gameObject.SetActive(true);
            m_RankLabel.gameObject.SetActive(false);

            m_LoginHelpText.text = Localizes.GetString("LOGIN_FACEBOOK_FOR_RANK");
            m_Rank.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            m_LoginHelpText.gameObject.SetActive(false);
            m_RankLabel.gameObject.SetActive(true);

            m_RankLabel.text = Localizes.GetString("YOUR_RANK");
            // Cleared while the request is pending, so the rank from an earlier refresh does not
            // linger.
            m_Rank.text = string.Empty;
            m_Rank.transform.parent.gameObject.SetActive(true);

            // A server rank of 12 shows "12". A rank of -1 and a failed request both show "-", and
            // OnRankUpdated receives -1 in both cases.
            GameSparksWrapper.GetCurrentRank(m_ShortCode, friend, (rank, serverOk) => {
                if (serverOk)
                {
                    if (rank != -1)
                    {
                        m_Rank.text = rank.ToString();
                    }
                    else
                    {
                        m_Rank.text = "-";
                    }

                    OnRankUpdated(rank);
                }
                else
                {
                    m_Rank.text = "-";
                    OnRankUpdated(-1L);
                }
            });
        }
    }

    /// <summary>
    /// Hook for subclasses; it receives the player's rank, or -1 when there is none or the request
    /// failed.
    /// </summary>
    protected virtual void OnRankUpdated(long rank)
    {
    }

    public void UpdateLeaderboard(bool friend)
    {
        GetLeaderboard(m_List, friend, m_Grid);
    }

    private void GetLeaderboard(List<BaseLeaderBoardItem> list, bool friend, GridLayoutGroup grid)
    {
        // Clears the rows before the request so old entries vanish while waiting. The callback
        // clears again, so when responses overlap only the rows of the last one to arrive remain.
        DestroyList(list);

        GameSparksWrapper.GetLeaderboard(
            (data) => {
                DestroyList(list);
                // Keeps the template itself hidden; each clone is activated on its own below.
                m_ItemPrefab.gameObject.SetActive(false);

                foreach (LeaderboardDataResponse._LeaderboardData item in data)
                {
                    GameObject o = Instantiate(m_ItemPrefab.gameObject);
                    // SetParent keeps the world transform, so scale and local position are reset
                    // right after it.
                    o.transform.SetParent(grid.transform);
                    o.transform.localScale = Vector3.one;
                    o.transform.localPosition = Vector3.zero;
                    o.SetActive(true);

                    BaseLeaderBoardItem script = o.GetComponent<BaseLeaderBoardItem>();
                    script.Set(item, m_ScoreKey);

                    list.Add(script);
                }

                m_Content.anchoredPosition = Vector2.zero;
                // Scrolls back to the top and sets the height to rows × (cell height + spacing) +
                // spacing; for example, 5 rows with a cell of 100 and spacing of 10 give 5 × 110 +
                // 10 = 560.
                m_Content.sizeDelta = new Vector2(m_Content.sizeDelta.x, list.Count * (grid.cellSize.y + grid.spacing.y) + grid.spacing.y);
            },
            friend,
            m_ShortCode
        );
    }

    /// <summary>
    /// Destroys each row's GameObject, not just the component, then empties the list so it matches
    /// the screen.
    /// </summary>
    private void DestroyList(List<BaseLeaderBoardItem> list)
    {
        for (int i = 0; i < list.Count; i++)
        {
            Destroy(list[i].gameObject);
        }
        list.Clear();
    }
}
