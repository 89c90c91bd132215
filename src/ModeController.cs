/*
 * Runs the mode popup opened from a map stage. It receives the level, unit and map mode, and opens
 * either the lesson or the matching game scene with them.
 */
using SS.Scene;
using UnityEngine;

public class ModeData : LusData
{
	public MapMode mapMode;

	public ModeData(int level, int unit, MapMode mapMode)
	: base(level, unit)
	{
		this.mapMode = mapMode;
	}

    public ModeData() { }
}

public class ModeController : Controller
{
    public const string MODE_SCENE_NAME = "Mode";

    private ModeData m_Data;

	public override string SceneName()
    {
        return MODE_SCENE_NAME;
    }

	public override void OnActive(Data data)
    {
        // Expects ModeData: other Data types fail the cast, and null leaves m_Data null for the
        // tap handlers.
        m_Data = (ModeData)data;
    }

    public void OnLearnButtonTap()
    {
		// The lesson gets the same level, unit and mode.
		SceneManager.LoadScene(LearnController.LEARN_SCENE_NAME, new LearnData(m_Data.level, m_Data.unit, m_Data.mapMode));
    }

    public void OnPlayButtonTap()
    {
		// Writing and meaning each have their own game scene; any other mode does nothing.
		switch (m_Data.mapMode)
		{
			case MapMode.WRITING:
				SceneManager.LoadScene("GameWrite", new GameData(m_Data.level, m_Data.unit, m_Data.mapMode));
				break;
			case MapMode.MEANING:
				SceneManager.LoadScene("GameMean", new GameData(m_Data.level, m_Data.unit, m_Data.mapMode));
				break;
		}
    }
}
