/*
 * Shows the winning result screen for a challenge run. After base.OnActive stores the run data, it
 * toggles the new-record badge and sets the title by map mode. The leaderboard button hides the
 * banner and sets a flag so OnFocus shows it again. It then opens the matching leaderboard popup.
 * Back plays the menu music and loads the Top scene.
 */
using SS.Scene;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ChallengeWinController : ResultController
{
	public const string CHALLENGEWIN_SCENE_NAME = "ChallengeWin";
	
	[SerializeField]
	private GameObject m_NewRecord;

	private bool m_ShowBannerOnFocus = false;

	public override string SceneName()
	{
		return CHALLENGEWIN_SCENE_NAME;
	}

	public override void OnActive(Data data)
	{
		base.OnActive(data);

		m_NewRecord.SetActive(m_HasNewRecord);
		// The title is replaced only in challenge mode and only for the writing or meaning map.
		if (m_Data.gameMode == GameMode.CHALLENGE)
		{
			switch (m_Data.mapMode)
			{
				case MapMode.WRITING:
					m_Title.text = Localizes.GetString("RESULT_WIN_WRITING_CHALLENGE");	
					break;
				
				case MapMode.MEANING:
					m_Title.text = Localizes.GetString("RESULT_WIN_MEANING_CHALLENGE");
					break;
			}
		}
	}

	public override void OnFocus(bool isFocus)
	{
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
		
		// The banner is hidden and the focus flag is set before this check, so outside challenge
		// mode the banner goes away with no popup opening.
		if (m_Data.gameMode == GameMode.CHALLENGE)
		{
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
	}
}
