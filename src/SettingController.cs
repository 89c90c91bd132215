/// <summary>
/// Settings popup scene opened by TopController.OnSettingButtonTap, built on BaseSettingController.
/// </summary>
public class SettingController : BaseSettingController {

	public const string SETTING_SCENE_NAME = "Setting";
	
	public SettingController() {
	}

	public override string SceneName() {
		return SETTING_SCENE_NAME;
	}

}
