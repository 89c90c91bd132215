/*
 * Names the generic popup scene; all other behaviour comes from BasePopupController.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupController : BasePopupController {

	public const string POPUP_SCENE_NAME = "Popup";

	public PopupController() {
	}

	public override string SceneName() {
		return POPUP_SCENE_NAME;
	}
	
}
