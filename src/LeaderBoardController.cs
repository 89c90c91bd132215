/*
 * Shows a leaderboard whose content depends on m_Data.scoreKey: the title and the player's own
 * score are chosen from it. On each refresh, base.Refresh runs before the player's score is set.
 * When a rank arrives, every medal is hidden and then exactly one is shown.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class LeaderBoardController : BaseLeaderBoardController
{

    #region Attributes
    [SerializeField] private TextMeshProUGUI m_CurrentScore = null;
    [SerializeField] private GameObject[] m_Medals = null;

    public const string LEADERBOARD_SCENE_NAME = "LeaderBoard";

    #endregion


    public override string SceneName() {

		return LEADERBOARD_SCENE_NAME;
	}

    protected override void Refresh()
    {
        base.Refresh();
        SetMyScore();
    }

    private void SetMyScore()
    {
        // For an unrecognised key the score text is left as it was.
        switch (m_Data.scoreKey)
        {
            case "SCORE_WRITING_CHALLENGE":
                // Challenge modes keep a single stored score, while the plain writing and meaning
                // modes show a total computed from the last scores list.
                m_CurrentScore.text = BaseUserLogic<UserData>.user.writingChallengeScore.ToString();
                break;
            case "SCORE_MEANING_CHALLENGE":
                m_CurrentScore.text = BaseUserLogic<UserData>.user.meaningChallengeScore.ToString();
                break;
            case "SCORE_WRITING":
                m_CurrentScore.text = UserLogic.GetTotalScores(BaseUserLogic<UserData>.user.writingLastScores).ToString();
                break;
            case "SCORE_MEANING":
                m_CurrentScore.text = UserLogic.GetTotalScores(BaseUserLogic<UserData>.user.meaningLastScores).ToString();
                break;
        }
    }

    protected override void OnRankUpdated(long rank)
    {
        base.OnRankUpdated(rank);

        for (var i = 0; i < m_Medals.Length; i++)
        {
            m_Medals[i].SetActive(false);
        }

        // Ranks 1 to 3 light medals 0 to 2; for example, rank 2 lights m_Medals[1]. A rank of -1,
        // or any rank above 3, lights the fourth medal, so m_Medals needs at least four entries.
        if (rank <= 3 && rank != -1)
        {
            m_Medals[rank - 1].SetActive(true);
        }
        else
        {
            m_Medals[3].SetActive(true);
        }
    }

    protected override string GetTitleText()
    {
        switch (m_Data.scoreKey)
        {
            case "SCORE_WRITING_CHALLENGE":
                return Localizes.GetString("LEADERBOARD_WRITING_CHALLENGE_TITLE");
            case "SCORE_MEANING_CHALLENGE":
                return Localizes.GetString("LEADERBOARD_MEANING_CHALLENGE_TITLE");
            case "SCORE_WRITING":
                return Localizes.GetString("LEADERBOARD_WRITING_TITLE");
            case "SCORE_MEANING":
                return Localizes.GetString("LEADERBOARD_MEANING_TITLE");
            default:
                // Unknown score keys fall back to an unlocalised title.
                return "Leaderboard";
        }
    }

}
