/*
 * Points its camera at a new screen-sized render texture with 24-bit depth and 2x anti-aliasing,
 * and destroys that texture with the component.
 */
using UnityEngine;

public class KanjiRendererCamera : MonoBehaviour
{
    private RenderTexture renderTexture;

    private void Awake()
    {
        renderTexture = new RenderTexture(Screen.width, Screen.height, 24);
        renderTexture.antiAliasing = 2;
        GetComponent<Camera>().targetTexture = renderTexture;
    }

    private void OnDestroy()
    {
        if (renderTexture != null)
        {
            Destroy(renderTexture);
        }
    }
}
