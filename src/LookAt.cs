/*
 * Turns this object every frame, after updates, to face the camera's position.
 */
using UnityEngine;

public class LookAt : MonoBehaviour {
	[SerializeField]
	private Camera m_Camera;
	
    private void LateUpdate() {
        transform.LookAt(m_Camera.transform.position);
    }
}
