/*
 * Fills one leaderboard row from a server entry. It sets the rank text and one medal object, and
 * picks the row colors by rank. It shows the player name and the score read from the entry's JSON
 * under the given key. When the entry has an "FB" external id, it fetches the avatar
 * asynchronously. OnDisable drops the avatar sprite.
 */
using GameSparks.Api.Responses;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BaseLeaderBoardItem : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI m_PlayerName = null;
    [SerializeField]
    private TextMeshProUGUI m_Score = null;
    [SerializeField]
    private TextMeshProUGUI m_Rank = null;
    [SerializeField]
    private Image m_PlayerImage = null;
    [SerializeField]
    private GameObject[] m_Medals;
    [SerializeField]
    private Image m_ScoreBackground;
    [SerializeField]
    private Image m_PlayerBackground;
    [SerializeField]
    private Color[] m_ItemColors;
    [SerializeField]
    private Image m_ScoreForeground;
    [SerializeField]
    private Color[] m_ScoreForegroundColor;

    private LeaderboardDataResponse._LeaderboardData m_Data;

    public void Set(LeaderboardDataResponse._LeaderboardData data, string scoreKey)
    {
        m_Data = data;

        // The rank is expected to start at 1, since it indexes the medals as rank - 1.
        int rank = (int)m_Data.Rank;
        m_Rank.text = rank.ToString();

        for (int i = 0; i < m_Medals.Length; ++i)
        {
            m_Medals[i].SetActive(false);
        }

        // Ranks 1 to 3 activate medals 0 to 2 and every higher rank activates medal 3, so m_Medals
        // needs at least four entries.
        if (rank <= 3)
        {
            m_Medals[rank - 1].SetActive(true);
        }
        else
        {
            m_Medals[3].SetActive(true);  
        }

        // The colors cycle by rank: with two colors, odd ranks use index 1 and even ranks index 0.
        // m_ScoreForegroundColor needs at least as many entries as m_ItemColors.
        int index = rank % m_ItemColors.Length;

        m_ScoreBackground.color = m_ItemColors[index];
        m_PlayerBackground.color = m_ItemColors[index];
        m_ScoreForeground.color = m_ScoreForegroundColor[index];

        m_PlayerName.text = m_Data.UserName;

        // The entry's JSON must contain scoreKey, and the score value is shown as its string form.
        m_Score.text = m_Data.JSONData[scoreKey].ToString();

        string fbId = m_Data.ExternalIds.GetString("FB");
        if (!string.IsNullOrEmpty(fbId))
        {
            FacebookWrapper.SetFbAvatar(fbId, (sprite) => {
                // The row may be destroyed before the avatar arrives; Unity's null check on a
                // destroyed Image then skips the assignment.
                if (m_PlayerImage != null)
                {
                    m_PlayerImage.sprite = sprite;
                }
            }, 50);
        }
    }

    private void OnDisable()
    {
        // Releases the avatar when the row is disabled, so a reused row does not show the previous
        // player's picture.
        if (m_PlayerImage != null && m_PlayerImage.sprite != null)
        {
            m_PlayerImage.sprite = null;
        }
    }
}
