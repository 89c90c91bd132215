/*
 * Plays the shared button-tap sound when a Button on this object is clicked, or when a Toggle on
 * it changes in either direction.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoundButton : MonoBehaviour {
	
	private Button m_Button;
	private Toggle m_Toggle;
	
	// Use this for initialization
    private void Awake () {
		m_Button = GetComponent<Button>();
		if(m_Button != null)
		{
			m_Button.onClick.AddListener(OnButtonTap);
		}
		
		m_Toggle = GetComponent<Toggle>();
		if(m_Toggle != null)
		{
			m_Toggle.onValueChanged.AddListener(OnToggleValueChanged);
		}
	}
	
	private void OnButtonTap()
	{
		// If no AudioManager instance exists yet, the tap plays no sound.
		if(AudioManager.instance != null)
		{
			AudioManager.instance.PlayButtonTapSfx();
		}
	}
	
	private void OnToggleValueChanged(bool isOn)
	{
		if(AudioManager.instance != null)
		{
			AudioManager.instance.PlayButtonTapSfx();
		}
	}
}
