/*
 * Destroys the GameObject it sits on m_Delay seconds after Start, two seconds by default.
 */
using UnityEngine;

public class AutoDestroy : MonoBehaviour {

	[SerializeField]
	float m_Delay = 2f;

	void Start () {
		Destroy(gameObject, m_Delay);
	}

}
