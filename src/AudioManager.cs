/*
 * Keeps one object alive across scenes with a looping music source and a one-shot effects source,
 * and plays clips loaded from Resources by name. The two volumes are static, clamped to 0..1,
 * saved to PlayerPrefs by Save and read back in Awake. Music plays at the music volume times the
 * scale given to PlayBgm.
 */
using UnityEngine;

/// <summary>
/// Music and sound effects by clip name from Resources; one instance lives across scenes.
/// </summary>
public class AudioManager : MonoBehaviour
{
    private const string BGM_VOLUME_KEY = "BGM_VOLUME";
    private const string SFX_VOLUME_KEY = "SFX_VOLUME";

    public static AudioManager instance { get; protected set; }

    private static float s_BgmVolume = 1f;
    private static float s_SfxVolume = 1f;

    private AudioSource m_Bgm;
    private AudioSource m_Sfx;
    private float m_BgmScale = 1f;

    public static float BgmVolume
    {
        get { return s_BgmVolume; }
        set
        {
            s_BgmVolume = Mathf.Clamp01(value);
            // With no instance the value is only stored, and Awake then replaces it with the saved
            // one.
            if (instance != null) instance.m_Bgm.volume = s_BgmVolume * instance.m_BgmScale;
        }
    }

    public static float SfxVolume
    {
        get { return s_SfxVolume; }
        set
        {
            s_SfxVolume = Mathf.Clamp01(value);
            if (instance != null) instance.m_Sfx.volume = s_SfxVolume;
        }
    }

    public static void Save()
    {
        PlayerPrefs.SetFloat(BGM_VOLUME_KEY, s_BgmVolume);
        PlayerPrefs.SetFloat(SFX_VOLUME_KEY, s_SfxVolume);
        PlayerPrefs.Save();
    }

    void Awake()
    {
        // A second copy destroys its own object, so the first instance keeps its two sources.
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
        m_Bgm = gameObject.AddComponent<AudioSource>();
        m_Bgm.loop = true;
        m_Sfx = gameObject.AddComponent<AudioSource>();
        BgmVolume = PlayerPrefs.GetFloat(BGM_VOLUME_KEY, 1f);
        SfxVolume = PlayerPrefs.GetFloat(SFX_VOLUME_KEY, 1f);
    }

    /// <summary>
    /// Loops the clip; the one already playing goes on.
    /// </summary>
    public void PlayBgm(string name, float volumeScale)
    {
        m_BgmScale = volumeScale;
        // Reassigning the volume applies the new scale at once, e.g. volume 0.8 with scale 0.5
        // gives 0.4.
        BgmVolume = s_BgmVolume;
        AudioClip clip = Resources.Load<AudioClip>(name);
        // The same clip already playing is not restarted, though its new scale still applies.
        if (m_Bgm.isPlaying && m_Bgm.clip == clip) return;
        m_Bgm.clip = clip;
        m_Bgm.Play();
    }

    public void StopBgm()
    {
        m_Bgm.Stop();
    }

    public void PlaySfx(string name, float volumeScale = 1f)
    {
        m_Sfx.PlayOneShot(Resources.Load<AudioClip>(name), volumeScale);
    }

    public void PlayButtonTapSfx()
    {
        PlaySfx("sfx_button_tap");
    }
}
