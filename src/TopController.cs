/*
 * Top menu: each mode button loads the map or a challenge game with matching data and logs the
 * chosen mode. FirstButton also logs the first mode ever chosen on this device, using a
 * PlayerPrefs flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class TopController : SS.Scene.Controller {

	public const string TOP_SCENE_NAME = "Top";

	public TopController() {
	}

	public override string SceneName() {
		return TOP_SCENE_NAME;
	}

	public void OnWritingTrainButtonTap() {
		SS.Scene.SceneManager.LoadScene("Map", new MapData(MapMode.WRITING));

		FbaLogEvent.Mode("WritingMap");

		FirstButton("WritingMap");
	}

	public void OnWritingChallengeButtonTap() {
		SS.Scene.SceneManager.LoadScene("GameWrite", new GameData(MapMode.WRITING));
		FbaLogEvent.Mode("WritingChallenge");

		FirstButton("WritingChallenge");
	}

	public void OnMeaningTrainButtonTap() {
		SS.Scene.SceneManager.LoadScene("Map", new MapData(MapMode.MEANING));

		FbaLogEvent.Mode("MeaningMap");

		FirstButton("MeaningMap");
	}

	public void OnMeaningChallengeButtonTap() {
		SS.Scene.SceneManager.LoadScene("GameMean", new GameData(MapMode.MEANING));
		FbaLogEvent.Mode("MeaningChallenge");

		FirstButton("MeaningChallenge");
	}

	public void OnSettingButtonTap() {
		SS.Scene.SceneManager.Popup(SettingController.SETTING_SCENE_NAME, null);
	}

	private void FirstButton(string type) {
		// The flag is saved right away, so the event fires only once even if the app closes
		// afterward.
		if (PlayerPrefs.GetInt("KEY_FIRST_BUTTON", 0) == 0) {
			PlayerPrefs.SetInt("KEY_FIRST_BUTTON", 1);
			PlayerPrefs.Save();
			FbaLogEvent.FirstButton(type);
		}
	}

}
