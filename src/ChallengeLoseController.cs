/*
 * Shows the losing result screen for a challenge run. After the base result controller has stored
 * the run data, it shows the kanji and meaning of the word at the run's current index, toggles the
 * new-record badge and picks a title by map mode. The leaderboard button hides the banner ad, sets
 * a flag so the banner shows again when the scene regains focus, and opens the leaderboard popup
 * for the writing or meaning challenge. Retry reloads the game scene for the same map mode, and
 * Back plays the menu music and loads Top.
 */
using SS.Scene;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ChallengeLoseController : ResultController
{
	public const string CHALLENGELOSE_SCENE_NAME = "ChallengeLose";

	[SerializeField]
	private TextMeshProUGUI m_Kanji;

	[SerializeField]
	private TextMeshProUGUI m_KanjiMean;

	[SerializeField]
	private GameObject m_NewRecord;

	private bool m_ShowBannerOnFocus = false;

	public override string SceneName()
	{
		return CHALLENGELOSE_SCENE_NAME;
	}

	public override void OnActive(Data data)
	{
		base.OnActive(data);

		// m_Data and m_HasNewRecord are filled by base.OnActive, so that call must come first;
		// m_Data.index must be a valid index into words or the lookup throws.
		m_Kanji.text = m_Data.words[m_Data.index].kanji;
		m_KanjiMean.text = m_Data.words[m_Data.index].chineseVietnamese;
		m_NewRecord.SetActive(m_HasNewRecord);
		// The title is replaced only in challenge mode and only for the writing or meaning map;
		// otherwise m_Title keeps whatever text it already had.
		if (m_Data.gameMode == GameMode.CHALLENGE)
		{
			switch (m_Data.mapMode)
			{
				case MapMode.WRITING:
					m_Title.text = Localizes.GetString("RESULT_LOSE_WRITING_CHALLENGE");	
					break;
				
				case MapMode.MEANING:
					m_Title.text = Localizes.GetString("RESULT_LOSE_MEANING_CHALLENGE");
					break;
			}
		}
	}

	public override void OnFocus(bool isFocus)
	{
		// The banner comes back only after a leaderboard tap has hidden it; nothing here resets
		// the flag, so every later regain of focus shows it again.
		if (isFocus && m_ShowBannerOnFocus && AdsWrapper.instance != null)
		{
			AdsWrapper.instance.ShowBanner(1f);
		}
	}

	public override void OnKeyBack()
	{
		AudioManager.instance.PlayBgm("bgm_POL-wonder-place-short", Const.GAME_BGM_VOLUME_SCALE);
		SceneManager.LoadScene("Top");
	}
	
	// callbacks for buttons
	public void OnLeaderBoardButtonTap()
	{
		if (AdsWrapper.instance != null)
		{
			AdsWrapper.instance.HideBanner();
			m_ShowBannerOnFocus = true;
		}

		// There is no game-mode check here, so the popup opens for a writing or meaning map in any
		// game mode.
		switch (m_Data.mapMode)
		{
			case MapMode.WRITING:
				SceneManager.Popup("LeaderBoard",
		                            new LeaderBoardData("LEADERBOARD_WRITING_CHALLENGE", "SCORE_WRITING_CHALLENGE"));
				break;
			
			case MapMode.MEANING:
				SceneManager.Popup("LeaderBoard",
			                    	new LeaderBoardData("LEADERBOARD_MEANING_CHALLENGE", "SCORE_MEANING_CHALLENGE"));
				break;
		}
	}

	public void OnRetryButtonTap()
	{
		// Retry builds a fresh GameData holding only the map mode; any other map mode does
		// nothing.
		switch (m_Data.mapMode) {
			case MapMode.WRITING:
				SceneManager.LoadScene("GameWrite", new GameData(MapMode.WRITING));
				break;
			
			case MapMode.MEANING:
				SceneManager.LoadScene(GameMeanController.GAMEMEAN_SCENE_NAME, new GameData(MapMode.MEANING));
				break;
		}
	}
}
