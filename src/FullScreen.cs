/*
 * Sizes a UI rect to the screen's aspect at a fixed height, optionally snaps it to the origin
 * once, then disables its own Update.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FullScreen : MonoBehaviour {

	[SerializeField]
	bool m_Center;

	[SerializeField]
	int m_Height = 1136;

	public FullScreen() {
	}

	public void Center() {
		StartCoroutine(CoCenter());
	}

	IEnumerator CoCenter() {
		// Each yield waits one frame, so centring happens two frames after Center is called.
		yield return 0;
		yield return 0;

		transform.position = new Vector3(0f, 0f, transform.position.z);
	}

	void Start () {
		// Height 1136 on a 1080x1920 screen gives width 639.
		GetComponent<RectTransform>().sizeDelta = new Vector2(
			Mathf.RoundToInt((float)m_Height * Screen.width / Screen.height),
			m_Height
		);
	}

	void Update() {
		if (m_Center) {
			transform.position = new Vector3(0, 0, transform.position.z);
		}

		enabled = false;
	}	

}
