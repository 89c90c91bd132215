/*
 * On Start, shows the render camera's target texture in this RawImage with an untinted white
 * color.
 */
using UnityEngine;
using UnityEngine.UI;

public class KanjiRendererImage : MonoBehaviour
{
    [SerializeField] private Camera m_RenderCamera;

    private void Start()
    {
        var img = GetComponent<RawImage>();
        img.texture = m_RenderCamera.targetTexture;
        img.color = Color.white;
    }
}
