// Stand-in for the Unity engine's materials and renderers: Shader, Material, Renderer, SpriteRenderer,
// MeshRenderer, LineRenderer (positions kept, nothing drawn) and the legacy Animation component.
using System;

namespace UnityEngine
{
    public class Shader : Object { }

    public class Material : Object
    {
        public Texture mainTexture { get; set; }
        public Vector2 mainTextureOffset { get; set; }

        /// <summary>
        /// The shader is ignored in this stub, unlike Unity, whose material uses it for drawing.
        /// </summary>
        public Material(Shader shader) { }
    }

    public class Renderer : Component
    {
        [SerializeField] private Material m_Material;
        [SerializeField] private bool m_Enabled = true;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        /// <summary>
        /// The order is dropped and cannot be read back here, unlike Unity, where it is stored and
        /// used for sorting.
        /// </summary>
        public int sortingOrder { set { } }
        public Material sharedMaterial { get { return m_Material; } set { m_Material = value; } }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private Color m_Color = Color.white;
        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public Color color { get { return m_Color; } set { m_Color = value; } }
    }

    public class LineRenderer : Renderer
    {
        [SerializeField] private Vector3[] m_Positions = new Vector3[0];
        [SerializeField] private Color m_StartColor = Color.white;
        [SerializeField] private Color m_EndColor = Color.white;

        public Color startColor { get { return m_StartColor; } set { m_StartColor = value; } }
        public Color endColor { get { return m_EndColor; } set { m_EndColor = value; } }

        public int positionCount
        {
            get { return m_Positions.Length; }
            set { Array.Resize(ref m_Positions, value); }
        }

        public void SetPosition(int index, Vector3 position) { m_Positions[index] = position; }
        public void SetPositions(Vector3[] positions) { Array.Copy(positions, m_Positions, Math.Min(positions.Length, m_Positions.Length)); }
    }

    public enum WrapMode { Loop = 2 }

    // A clip plays for a nominal length (scaled time), then the animation stops by itself; a looping
    // one plays until stopped.
    public class Animation : Behaviour
    {
        private const float clipLength = 1f;
        private float m_End = -1f;
        public WrapMode wrapMode;

        public bool isPlaying { get { return wrapMode == WrapMode.Loop ? m_End >= 0 : Time.time < m_End; } }

        public bool Play()
        {
            m_End = Time.time + clipLength;
            return true;
        }

        public void Stop() { m_End = -1f; }
    }
}
