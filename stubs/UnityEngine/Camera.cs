// Stand-in for the Unity engine's Camera: projection of screen points into the world; no rendering.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public bool orthographic;
        public float orthographicSize = 5f, fieldOfView = 60f;
        public RenderTexture targetTexture;

        int pixelWidth => targetTexture != null ? targetTexture.width : Screen.width;
        int pixelHeight => targetTexture != null ? targetTexture.height : Screen.height;
        float aspect => (float)pixelWidth / pixelHeight;

        // Half the view's height at distance z in front of the camera.
        float HalfHeight(float z) => orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2) * z;

        // z of the screen point is the distance in front of the camera; screen origin bottom-left.
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float h = HalfHeight(p.z);
            var local = new Vector3((p.x / pixelWidth * 2 - 1) * h * aspect, (p.y / pixelHeight * 2 - 1) * h, p.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (w - transform.position);
            float h = HalfHeight(l.z);
            return new Vector3((l.x / (h * aspect) + 1) / 2 * pixelWidth, (l.y / h + 1) / 2 * pixelHeight, l.z);
        }
    }
}
