/*
 * On activation, takes the finished round's GameData, or builds a default level 5, unit 1 writing
 * round when none is passed. It derives a stage score and a final score that adds the time bonus,
 * then fills the ResultScore display. Map rounds update per-unit stage and last scores, both
 * locally and through GameSparksWrapperImpl, and submit the summed last scores to a leaderboard.
 * Challenge rounds update one challenge score per map mode. Afterwards the user's level and
 * experience are pushed and local data is saved.
 */
using System.Collections.Generic;
using UnityEngine;
using SS.Scene;
using TMPro;
using Firebase.Messaging;

public class ResultController : BaseResultController
{
    [SerializeField] protected ResultScore m_Score;
    [SerializeField] protected TextMeshProUGUI m_Title;

    protected GameData m_Data;
    /// <summary>
    /// Set only from the update of the final (time-bonus) score, never from the stage score.
    /// </summary>
    protected bool m_HasNewRecord;
    protected int m_StageScore;
    protected int m_LastScore;

    public override void OnActive(Data data)
    {
        base.OnActive(data);
        if (data != null)
        {
            m_Data = (GameData)data;
        }
        else // test
        {
            m_Data = new GameData(5, 1, MapMode.WRITING);
            // Copies the word list of the default unit so MaxWordScore has a count to show.
            m_Data.words = new List<KanjiData>(Kanjis.levelDict[m_Data.level][m_Data.unit]);
            m_Data.index = 1;
        }

        // Each wrong answer beyond the first costs a point: index 10 with wrong 3 gives 10 - (3 -
        // 1) = 8, and wrong 0 adds one (index 10 gives 11).
        m_StageScore = m_Data.index - (m_Data.wrong - 1);
        // The final score adds the time bonus, e.g. 8 + 20 = 28; this value drives records and
        // leaderboards.
        m_LastScore = m_StageScore + m_Data.timeBonus;

        m_Score.WordScore = m_StageScore;
        m_Score.MaxWordScore = m_Data.words.Count;
        m_Score.TimeBonus = m_Data.timeBonus;
        // A bonus above 50 is halved (80 gives 40); 50 or less gives a flat 15.
        m_Score.Speed = m_Data.timeBonus > 50 ? m_Data.timeBonus/2 : 15;

        // All score fields are assigned before SetStar and SetUI run.
        m_Score.SetStar();
        m_Score.SetUI();

        switch (m_Data.gameMode)
        {
            case GameMode.MAP:
                switch (m_Data.mapMode)
                {
                    case MapMode.WRITING:
                        // The ref field lets UpdateScore write the unit's entry back into the
                        // user's writing scores; its return value is ignored here.
                        UserLogic.UpdateScore(m_Data.level, m_Data.unit, m_StageScore, ref BaseUserLogic<UserData>.user.writingScores);
                        GameSparksWrapperImpl.UpdateScore("writing", m_Data.level, m_Data.unit, m_StageScore, null);
                        m_HasNewRecord = UserLogic.UpdateScore(m_Data.level, m_Data.unit, m_LastScore, ref BaseUserLogic<UserData>.user.writingLastScores);
						GameSparksWrapperImpl.UpdateLastScore("writing", m_Data.level, m_Data.unit, m_LastScore, null);
                        // The leaderboard gets the total over all units' last scores, not just
                        // this unit's score.
                        GameSparksWrapper.SubmitLeaderboard("SCORE_WRITING", UserLogic.GetTotalScores(BaseUserLogic<UserData>.user.writingLastScores));
                        break;

                    case MapMode.MEANING:
                        UserLogic.UpdateScore(m_Data.level, m_Data.unit, m_StageScore, ref BaseUserLogic<UserData>.user.meaningScores);
                        GameSparksWrapperImpl.UpdateScore("meaning", m_Data.level, m_Data.unit, m_StageScore, null);
                        m_HasNewRecord = UserLogic.UpdateScore(m_Data.level, m_Data.unit, m_LastScore, ref BaseUserLogic<UserData>.user.meaningLastScores);
						GameSparksWrapperImpl.UpdateLastScore("meaning", m_Data.level, m_Data.unit, m_LastScore, null);
                        GameSparksWrapper.SubmitLeaderboard("SCORE_MEANING", UserLogic.GetTotalScores(BaseUserLogic<UserData>.user.meaningLastScores));
                        break;
                }
                break;

            case GameMode.CHALLENGE:
                switch (m_Data.mapMode)
                {
                    case MapMode.WRITING:
                        // Challenge mode keeps one score per map mode, so level and unit play no
                        // part.
                        m_HasNewRecord = UserLogic.UpdateChallengeScore(m_LastScore, ref BaseUserLogic<UserData>.user.writingChallengeScore);
                        GameSparksWrapperImpl.UpdateScoreChallenge("score.challenge.writing", m_LastScore, null);
                        GameSparksWrapper.SubmitLeaderboard("SCORE_WRITING_CHALLENGE", BaseUserLogic<UserData>.user.writingChallengeScore);
                        break;

                    case MapMode.MEANING:
                        m_HasNewRecord = UserLogic.UpdateChallengeScore(m_LastScore, ref BaseUserLogic<UserData>.user.meaningChallengeScore);
                        GameSparksWrapperImpl.UpdateScoreChallenge("score.challenge.meaning", m_LastScore, null);
                        GameSparksWrapper.SubmitLeaderboard("SCORE_MEANING_CHALLENGE", BaseUserLogic<UserData>.user.meaningChallengeScore);
                        break;
                }
                break;
        }

        GameSparksWrapper.SetInt("user.info.level", BaseUserLogic<UserData>.user.level);
        GameSparksWrapper.SetInt("user.info.exp", BaseUserLogic<UserData>.user.exp);
        // Saving comes after every ref update so the changed score fields are persisted.
        BaseUserLogic<UserData>.SaveLocal();
    }

    public override void OnShown()
    {
        base.OnShown();
    }

    void OnTokenReceived(object sender, TokenReceivedEventArgs token)
    {
    }

    void OnMessageReceived(object sender, MessageReceivedEventArgs e)
    {
    }

    void OnNotiPopupYes(Controller controller)
    {
        // Subscribing here attaches the messaging handlers only when this popup callback runs.
        FirebaseMessaging.TokenReceived += OnTokenReceived;
        FirebaseMessaging.MessageReceived += OnMessageReceived;
    }
}
