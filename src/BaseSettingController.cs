/*
 * Settings scene for audio volumes and language. The sliders write volumes straight into
 * AudioManager as they move, while the language toggles only play a tap sound. Volumes and the
 * chosen language are saved only in Save, which runs when the back key leaves the scene. OnActive
 * loads the current volumes and, one frame later, turns on the toggle whose object name matches
 * the current language.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class BaseSettingController : SS.Scene.Controller
{
    [SerializeField] private Slider m_BgmVolumeBar;
    [SerializeField] private Slider m_SfxVolumeBar;
    [SerializeField] private ToggleGroup m_LanguageGroup;
    [SerializeField] private Toggle[] m_Languages;

    public override string SceneName()
    {
        return "Setting";
    }

    public override void OnActive(SS.Scene.Data data)
    {
        m_BgmVolumeBar.value = AudioManager.BgmVolume;
        m_SfxVolumeBar.value = AudioManager.SfxVolume;

        StartCoroutine(CoSetLanguage());
    }

    public override void OnKeyBack()
    {
        // Saves first, then hands over to the base back-key handling.
        Save();

        base.OnKeyBack();
    }

    public void OnSfxVolumeChanged(float sfx)
    {
        AudioManager.SfxVolume = sfx;
    }

    public void OnBgmVolumeChanged(float bgm)
    {
        AudioManager.BgmVolume = bgm;
    }

    public void OnLanguageToggleChanged(bool isOn)
    {
        if (isOn)
        {
            AudioManager.instance.PlayButtonTapSfx();
        }
    }

    protected virtual void Save()
    {
        AudioManager.Save();

        if (m_LanguageGroup != null)
        {
            // The toggle's object name is used as the language code. Only the first active toggle
            // is applied, and if none is active the language stays as it was.
            foreach (Toggle t in m_LanguageGroup.ActiveToggles())
            {
                string language = t.name;

                Localizes.SetLanguage(language);

                break;
            }
        }
    }

    private IEnumerator CoSetLanguage()
    {
        yield return null;

        string language = Localizes.GetLanguage();

        // If no toggle's name matches the current language, no toggle is switched on.
        for (int i = 0; i < m_Languages.Length; ++i)
        {
            if (string.Compare(m_Languages[i].name, language) == 0)
            {
                m_Languages[i].isOn = true;

                break;
            }
        }
    }
}
