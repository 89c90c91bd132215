/*
 * Result screen after a won game. For map games it sets the title by map mode. It also counts the
 * win, shows a random proverb, and offers the next stage, or a victory popup after the last unit.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class WinController : ResultController {

	public const string WIN_SCENE_NAME = "Win";

	[SerializeField]
	TextMeshProUGUI m_Kotowaza;
	[SerializeField]
	TextMeshProUGUI m_Hiragana;
	[SerializeField]
	TextMeshProUGUI m_Mean;

	public WinController() {
	}

	public override string SceneName() {
		return WIN_SCENE_NAME;
	}

	public override void OnActive(SS.Scene.Data data) {
		base.OnActive(data);

		if (m_Data.gameMode == GameMode.MAP) {
			switch (m_Data.mapMode) {
			case MapMode.WRITING:
				m_Title.text = Localizes.GetString("RESULT_WIN_WRITING");

				break;
			case MapMode.MEANING:
				m_Title.text = Localizes.GetString("RESULT_WIN_MEANING");

				break;
			}
		}
	}

	public override void OnShown() {
		UserLogic.user.win++;
		UserLogic.SaveLocal();

		// Every third win shows the rating prompt in place of the base OnShown until the player
		// has rated; wins 3, 6 and 9 qualify.
		if (!VoteButton.Rated() && UserLogic.user.win % 3 == 0) {
			VoteButton.ShowRatingPopup();
		} else {
			base.OnShown();
		}
	}

	public override void OnKeyBack() {
		AudioManager.instance.PlayBgm(Const.BGM_COMMON, Const.GAME_BGM_VOLUME_SCALE);
		SS.Scene.SceneManager.LoadScene("Map", new MapData(m_Data.mapMode));
	}

	public void OnNextButtonTap() {
		// GetNextStage returns null after the final unit, which brings up the victory text instead
		// of a new game.
		GameData nextData = GameLogicImpl.GetNextStage(m_Data);

		if (nextData == null) {
			SS.Scene.SceneManager.Popup(PopupController.POPUP_SCENE_NAME,
				new PopupData(
					Localizes.GetString("VICTORY_TEXT"),
					PopupType.OK,
					null,
					null,
					PopupStyle.TEXT_ONLY));

		}else {
			switch (m_Data.mapMode) {
			case MapMode.WRITING:

				SS.Scene.SceneManager.LoadScene("GameWrite", nextData);

				break;
			case MapMode.MEANING:

				SS.Scene.SceneManager.LoadScene("GameMean", nextData);

				break;
			}
		}
    }

	void Start () {
        SetQuote();
    }

    void SetQuote()
    {
        KotowazaData data = Kotowazas.Get(Random.Range(0, Kotowazas.KotowazaNumber()));
        // Draws again until a proverb has a meaning, so Kotowazas needs at least one entry that
        // has one.
        while (string.IsNullOrEmpty(data.GetMeaning()))
        {
            data = Kotowazas.Get(Random.Range(0, Kotowazas.KotowazaNumber()));
        }
        m_Kotowaza.text = data.kotowaza;
        m_Hiragana.text = data.hiragana;
        m_Mean.text = data.GetMeaning();
    }

}
