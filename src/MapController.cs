/*
 * Runs the stage map for one map mode, writing or meaning, which MapData carries. OnActive picks
 * the background for the mode and starts a coroutine. After one frame it fills every page with
 * scores and friend avatars, and after another it turns on paging and sets m_Inited. After that,
 * each time the scene regains focus it refreshes again. Refresh stores the player's last stage
 * path in the shared UserLogic.lastStagePath, and MapStage compares against that path to place the
 * player's avatar.
 */
using System.Collections;
using DG.Tweening;
using SS.Scene;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

/// <summary>
/// Passed when loading the map, so it opens in the mode the player came from.
/// </summary>
public class MapData : Data
{
    public MapMode mode;

    public MapData(MapMode mode)
    {
        this.mode = mode;
    }
}

public class MapController : Controller
{
    public const string MAP_SCENE_NAME = "Map";

    [SerializeField]
    private PaginationManager m_PaginationManager;
    [SerializeField]
    private Image m_Background;
    [SerializeField]
    private Image m_BackgroundTexture;
    [SerializeField]
    private Color[] pageColors;
    [SerializeField]
    private MapPage[] m_Pages;
    [SerializeField]
    private Sprite m_WritingBackground;
    [SerializeField]
    private Sprite m_MeaningBackground;
    [SerializeField]
    private GameObject m_ButtonVote;

    private MapData m_Data;
    /// <summary>
    /// Stops OnFocus from refreshing before the coroutine has filled the pages for the first time.
    /// </summary>
    private bool m_Inited = false;

    public override string SceneName()
    {
        return MAP_SCENE_NAME;
    }
    
    public override void OnActive(Data data)
    {
        SetData(data);
        SetUI();
        StartCoroutine(CoStart());
    }

    public override void OnFocus(bool isFocus)
    {
        if (isFocus)
        {
            if (m_Inited)
            {
                Refresh();
                RefreshAvatar();
            }
        }
    }

    public override void OnKeyBack()
    {
        SceneManager.LoadScene("Top", null);
    }

    public void OnRankingButtonTap()
    {
        switch (m_Data.mode)
        {
            case MapMode.WRITING:
                SceneManager.Popup("LeaderBoard", new LeaderBoardData("LEADERBOARD_WRITING", "SCORE_WRITING"));
                break;
            case MapMode.MEANING:
                SceneManager.Popup("LeaderBoard", new LeaderBoardData("LEADERBOARD_MEANING", "SCORE_MEANING"));
                break;
        }
    }

    private void SetData(Data data)
    {
        // Null data opens the map in writing mode.
        m_Data = (data == null) ? new MapData(MapMode.WRITING) : (MapData)data;
    }

    private void SetUI()
    {
        switch (m_Data.mode)
        {
            case MapMode.WRITING:
                m_BackgroundTexture.sprite = m_WritingBackground;
                break;
            case MapMode.MEANING:
                m_BackgroundTexture.sprite = m_MeaningBackground;
                break;
        }
    }

    private IEnumerator CoStart()
    {
        yield return 0;
        Refresh();
        RefreshAvatar();
        yield return 0;
        // Paging is turned on only once the pages are filled, and m_Inited is set last.
        m_PaginationManager.enabled = true;
        m_Inited = true;
    }

    private void Refresh()
    {
        int score = 0;
        switch (m_Data.mode)
        {
            case MapMode.WRITING:
                // Sets the shared last-stage path from this mode's scores; the page refresh below
                // reads it, so this must run first.
                GameLogic.GetLastStage(BaseUserLogic<UserData>.user.writingScores, out UserLogic.lastStagePath, out score);
                break;
            case MapMode.MEANING:
                GameLogic.GetLastStage(BaseUserLogic<UserData>.user.meaningScores, out UserLogic.lastStagePath, out score);
                break;
        }
        
        for (int i = 0; i < m_Pages.Length; i++)
        {
            // Each page gets the mode before Refresh, because it passes the mode on to its stages.
            m_Pages[i].mapMode = m_Data.mode;
            m_Pages[i].Refresh();
        }
    }

    private void RefreshAvatar()
    {

        switch (m_Data.mode)
        {
            case MapMode.WRITING:
                // Chooses which score list the friend downloader reads, to match this map's mode.
                FriendDownloader.instance.getScoresFromGSData = GameSparksWrapperImpl.GetWritingScoresFromGSData;
                break;
            case MapMode.MEANING:
                FriendDownloader.instance.getScoresFromGSData = GameSparksWrapperImpl.GetMeaningScoresFromGSData;
                break;
        }

        FriendDownloader.instance.getLastStage = GameLogic.GetLastStage;
        // Friend avatars are drawn only in the callback, after the friend info has arrived.
        FriendDownloader.instance.GetFriendInfo(() => {
            for (int i = 0; i < m_Pages.Length; i++)
            {
                m_Pages[i].RefreshAvatar();
            }
        });
    }

    public void OnMapPageChanged(int page)
    {
        // pageColors needs an entry for every page index that paging can report.
        m_Background.DOColor(pageColors[page], 0.2f);
        // The vote button appears only from the fourth page (index 3) on.
        if (page > 2)
        {
            m_ButtonVote.SetActive(true);
        }
        else
        {
            m_ButtonVote.SetActive(false);
        }
    }
}
