// Stand-in for the Unity engine's audio: AudioClip (a name; no samples are decoded) and AudioSource,
// which keeps the play state and prints "[Sound] <clip name>" for each clip it plays.
namespace UnityEngine
{
    public enum AudioType { MPEG = 13 }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip m_Clip;
        [SerializeField] private float m_Volume = 1f;
        [SerializeField] private bool m_Loop;
        private bool m_Playing;

        public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
        public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
        public bool loop { get { return m_Loop; } set { m_Loop = value; } }

        // A looping clip sounds until stopped; clips have no length here, so any other has ended.
        public bool isPlaying { get { return m_Playing && m_Loop; } }

        public void Play()
        {
            if (m_Clip == null) return;
            m_Playing = true;
            Sound(m_Clip, 1f);
        }

        public void Stop()
        {
            m_Playing = false;
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip != null) Sound(clip, volumeScale);
        }

        // A clip that cannot be heard (at volume 0) prints nothing.
        private void Sound(AudioClip c, float scale)
        {
            if (m_Volume * scale > 0f) Debug.Log("[Sound] " + c.name);
        }
    }
}
