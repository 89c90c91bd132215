// Stand-in for the Unity engine's audio: AudioClip (name, length; no samples are decoded) and
// AudioSource, which keeps the play state and prints "[Sound] <clip name>" for each clip it plays.
namespace UnityEngine
{
    public enum AudioType { MPEG = 13 }

    public class AudioClip : Object
    {
        public float length { get; internal set; } = 1f;
    }

    public class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip m_Clip;
        [SerializeField] private float m_Volume = 1f;
        [SerializeField] private bool m_Loop;
        private bool m_Playing;
        private float m_End;

        public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
        public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
        public bool loop { get { return m_Loop; } set { m_Loop = value; } }

        // The clip started by Play sounds until stopped while looping; every sound lasts its
        // clip's length (real time).
        public bool isPlaying { get { return m_Playing && m_Loop || Time.unscaledTime < m_End; } }

        public void Play()
        {
            if (m_Clip == null) return;
            m_Playing = true;
            Sound(m_Clip, 1f);
        }

        public void Stop()
        {
            m_Playing = false;
            m_End = 0f;
        }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (clip != null) Sound(clip, volumeScale);
        }

        // A clip that cannot be heard (at volume 0) prints nothing.
        private void Sound(AudioClip c, float scale)
        {
            m_End = Mathf.Max(m_End, Time.unscaledTime + c.length);
            if (m_Volume * scale > 0f) Debug.Log("[Sound] " + c.name);
        }
    }
}
