/*
 * Runs the pause scene. On activation it sets the music and sound toggles from the GetBGM and
 * GetSFX hooks and records whether a banner is already showing. When shown it sets the static
 * paused flag and shows the banner if the game had none; when hidden it undoes both. Resume,
 * cancel and the back key restore the time scale and close the scene. Top asks for confirmation in
 * a yes/no popup, and OK restores the time scale and loads "Top".
 */
using GameSparks.Api.Responses;
using GameSparks.Core;
using SS.Scene;
using UnityEngine;
using UnityEngine.UI;

public class BasePauseController : Controller
{
	[SerializeField]
	private Toggle BGMToggleButton;
	[SerializeField]
	private Toggle SFXToggleButton;

	/// <summary>
	/// Static, so any code can read the pause state without a reference to this controller.
	/// </summary>
	public static bool paused = false;

	/// <summary>
	/// When the game scene already had a banner, the pause screen leaves it alone on both show and
	/// hide.
	/// </summary>
	private bool m_ShowingBannerOnGameScene;

	public override string SceneName()
	{
		return "Pause";	
	}

	public override void OnActive(Data data)
	{
		base.OnActive(data);	

		// Assigning isOn fires the toggle's value-changed event, so any handler wired to it runs
		// with the stored value.
		BGMToggleButton.isOn = GetBGM();
		SFXToggleButton.isOn = GetSFX();

		m_ShowingBannerOnGameScene = AdsWrapper.instance.isShowBanner;
	}

	public override void OnShown()
	{
		paused = true;

		if (!m_ShowingBannerOnGameScene)
		{
			AdsWrapper.instance.ShowBanner(1f);
		}
	}

	public override void OnHidden()
	{
		paused = false;

		if (!m_ShowingBannerOnGameScene)
		{
			AdsWrapper.instance.HideBanner();
		}
	}

	public override void OnKeyBack()
	{
		CancelButtonTap();
	}		

	public void ResumeButtonTap()
    {
		ResetParams();
		SceneManager.Close();
    }

	public void CancelButtonTap()
    {
		ResetParams();
		SceneManager.Close();
    }

	public void TopButtonTap()
  	{
		var data = new PopupData(
			Localizes.GetString("QUIT_CONFIRM_TEXT"),
			PopupType.YES_NO,
			OnPopupOKButtonTap
		);
		SceneManager.Popup("Popup", data);
	}

  	/// <summary>
  	/// The time scale is restored before "Top" loads, so the new scene runs at normal speed.
  	/// </summary>
  	public void OnPopupOKButtonTap(Controller controller)
  	{
		ResetParams();
		SceneManager.LoadScene("Top");
	}

	public virtual void OnMusicToogleChanged(bool isOn)
    {
		SetBGM(isOn);
    }

    public virtual void OnSoundToogleChanged(bool isOn)
    {
		SetSFX(isOn);
    }

	/// <summary>
	/// The base restores Time.timeScale to Const.GAME_NORMAL_SPEED; overrides can reset more.
	/// </summary>
	protected virtual void ResetParams()
	{
		Time.timeScale = Const.GAME_NORMAL_SPEED;
	}

	/// <summary>
	/// The hooks default to on and to no storage; subclasses connect them to real settings.
	/// </summary>
	protected virtual bool GetBGM()
    {
		return true;
    }

	protected virtual void SetBGM(bool isOn)
    {

    }

	protected virtual bool GetSFX()
    {
		return true;
    }

	protected virtual void SetSFX(bool isOn)
    {

    }
}
