/*
 * Pause popup for a running game: the buttons record a choice and close the popup, and OnHidden
 * acts on it after closing. Both choices restore the default shield colour and the normal time
 * scale that GameController.OnKeyBack changed; quitting also restarts the common music and returns
 * to the map or the top scene.
 */
using System.Runtime.Serialization.Formatters;
using UnityEngine;
using UnityEngine.UI;
using GameSparks;
using GameSparks.Api;

public class PauseController : SS.Scene.Controller {

	public const string PAUSE_SCENE_NAME = "Pause";
	/// <summary>
	/// Defaults to RESUME, so closing the popup without a button tap just resumes.
	/// </summary>
	State m_State;
	GameData m_Data;

	public PauseController() {
	}

	public override string SceneName() {
		return PAUSE_SCENE_NAME;
	}
	
	public override void OnActive(SS.Scene.Data data) {
		m_Data = (GameData)data;
	}
	
	public override void OnHidden() {
		SS.Scene.SceneManager.ShieldColor = Const.SHIELD_COLOR_DEFAULT;
		Time.timeScale = Const.GAME_NORMAL_SPEED;

		switch (m_State) {
		case State.RESUME:

			break;
		case State.QUIT:
			AudioManager.instance.PlayBgm(Const.BGM_COMMON, Const.GAME_BGM_VOLUME_SCALE);

			switch (m_Data.gameMode) {
			case GameMode.MAP:

				SS.Scene.SceneManager.LoadScene("Map", new MapData(m_Data.mapMode));

				break;
			case GameMode.CHALLENGE:

				SS.Scene.SceneManager.LoadScene(TopController.TOP_SCENE_NAME, null);

				break;
			}

			break;
		}
	}

	public void OnResumeButtonTap() {
		m_State = State.RESUME;

		SS.Scene.SceneManager.Close();
	}

	public void OnQuitButtonTap() {
		m_State = State.QUIT;

		SS.Scene.SceneManager.Close();
	}

	enum State {
		RESUME,
		QUIT
	}

}
