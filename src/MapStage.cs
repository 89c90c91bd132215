/*
 * Drives one stage button on the map. SetData stores the level, unit, mode and score path. Refresh
 * shows the score, stars and lock state, and shows the player's avatar when this is the player's
 * last stage. RefreshAvatar shows a friend's avatar only on stages without the player's. Each
 * avatar sprite is created for this stage and destroyed in Free, and a tap opens the mode popup
 * for this level and unit.
 */
using SS.Scene;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MapStage : MonoBehaviour
{
	[SerializeField]
	private TextMeshProUGUI m_ScoreText;
	[SerializeField]
	private TextMeshProUGUI m_StageText;
	[SerializeField]
	private GameObject[] m_Stars;
    [SerializeField]
    private Image m_Avatar;
    [SerializeField]
	private Image m_Background;
	[SerializeField]
    private Sprite m_LockSprite;
	[SerializeField]
    private Sprite m_UnlockSprite;

	private MapMode m_MapMode;
	private LusData m_Data;
	private Button m_Button;
    private string m_StagePath;
    /// <summary>
    /// When true, the player's own avatar is on this stage and friend avatars don't replace it.
    /// </summary>
    private bool m_IamHere;

	private void Awake()
	{
		m_Button = GetComponent<Button>();
        m_Button.onClick.AddListener(OnButtonTap);
	}

	private void OnButtonTap()
	{
        SceneManager.Popup(ModeController.MODE_SCENE_NAME, new ModeData(m_Data.level, m_Data.unit, m_MapMode));
	}

	/// <summary>
	/// Must run before Refresh and before any tap, because both read m_Data.
	/// </summary>
	public void SetData(int level, int unit, MapMode mapMode)
	{
		m_Data = new LusData(level, unit);
		m_MapMode = mapMode;
        m_StagePath = GameLogic.GetScorePath(m_Data.level, m_Data.unit);
	}

	public void Refresh()
	{
		int score = 0;
		switch (m_MapMode)
		{
			case MapMode.WRITING:
				score = GameLogic.GetScore(m_Data.level, m_Data.unit, BaseUserLogic<UserData>.user.writingScores);
				break;
			case MapMode.MEANING:
				score = GameLogic.GetScore(m_Data.level, m_Data.unit, BaseUserLogic<UserData>.user.meaningScores);
				break;
		}
        // The kanji count comes from the unit number alone and is the denominator of the score.
        int kanjiCount = Kanjis.GetKanjiQuantity(m_Data.unit);
		int star = GameLogic.GetStars(score, kanjiCount);
		for (int i = 0; i < m_Stars.Length; i++)
		{
			// With star = 2 and three star objects, only the first two are active.
			m_Stars[i].SetActive(i < star);
		}
		// For example, 7 of 10 shows "7/10".
		m_ScoreText.text = string.Format("{0}/{1}", score, kanjiCount);
		m_StageText.text = m_Data.unit.ToString();

        bool isLock = true;
		switch (m_MapMode)
		{
			case MapMode.WRITING:
                isLock = GameLogicImpl.IsStageLock(m_Data.level, m_Data.unit, BaseUserLogic<UserData>.user.writingScores);
				break;
			case MapMode.MEANING:
                isLock = GameLogicImpl.IsStageLock(m_Data.level, m_Data.unit, BaseUserLogic<UserData>.user.meaningScores);
				break;
		}
		// A locked stage hides its number and ignores taps.
		m_StageText.gameObject.SetActive(!isLock);
		m_Button.interactable = !isLock;
		m_Background.sprite = isLock ? m_LockSprite : m_UnlockSprite;

        m_Avatar.gameObject.SetActive(false);
        // The avatar and the flag are reset on every refresh, so an earlier placement doesn't
        // carry over.
        m_IamHere = false;

        // The player's avatar needs a non-empty ID and a score path equal to the last-stage path
        // that MapController stored.
        if (!string.IsNullOrEmpty(GameSparksWrapper.user.fbId)
           && m_StagePath == UserLogic.lastStagePath)
        {
            m_IamHere = true;
            SetAvatar(GameSparksWrapper.user.fbId);
        }
    }

    public void RefreshAvatar()
    {
        if (!m_IamHere)
        {
			// Friend avatars are keyed by the same score path as this stage.
			if (FriendDownloader.instance.friendMap.ContainsKey(m_StagePath))
			{
                var friendData = FriendDownloader.instance.friendMap[m_StagePath];
                SetAvatar(friendData.fbId);
			}
        }
    }

    void SetAvatar(string fbId)
    {
        // Any earlier avatar is destroyed before a new one is requested.
        Free();

        if (!string.IsNullOrEmpty(fbId))
        {
            FacebookWrapper.SetFbAvatar(fbId, delegate (Sprite avatar)
            {
                // Careful with this callback. 
                // When the popup was closed and this GameObject was disabled,
                // this function was still called.
                if (this != null && m_Avatar != null)
                {
                    m_Avatar.gameObject.SetActive(true);
                    m_Avatar.sprite = avatar;
                }
                else
                {
                    // The new sprite isn't assigned anywhere in this branch, so it and its texture
                    // are destroyed here.
                    Destroy(avatar.texture);
                    Destroy(avatar);
                }
            }, 50);
        }
    }
    
	void OnDisable()
    {
        // Disabling the stage releases the avatar texture.
        Free();

    }

    void Free()
    {
        // Each avatar sprite owns its texture here, so both are destroyed and the slot is cleared.
        if (m_Avatar.sprite != null)
        {
            Destroy(m_Avatar.sprite.texture);
            Destroy(m_Avatar.sprite);
            m_Avatar.sprite = null;
        }
    }
}
