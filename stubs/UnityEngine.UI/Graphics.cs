// Stand-in for Unity's UI graphics (UnityEngine.UI): what they show is kept as state; nothing is drawn.
namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        [SerializeField] Material m_Material;

        /// <summary>
        /// With none set, a new material is made and kept here, unlike Unity, which gives the
        /// graphic's default material instead.
        /// </summary>
        public Material material => m_Material != null ? m_Material : (m_Material = new Material(null));
    }

    public class Image : Graphic
    {
        public Sprite sprite;

        public void SetNativeSize()
        {
            if (sprite == null) return;
            RectTransform rt = GetComponent<RectTransform>();
            rt.anchorMax = rt.anchorMin;
            rt.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
        }
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class GridLayoutGroup : MonoBehaviour
    {
        public Vector2 cellSize = new Vector2(100, 100);
        public Vector2 spacing;
    }
}

namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
    }
}
