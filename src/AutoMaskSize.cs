/*
 * Sizes this RectTransform to a fixed height of 1136 and a width that follows the screen aspect,
 * for example about 639 on a 1080 by 1920 screen.
 */
using UnityEngine;

public class AutoMaskSize : MonoBehaviour {
	private const float HEIGHT = 1136f;
	private void Start()
	{
		float w = HEIGHT * Screen.width / Screen.height;
		GetComponent<RectTransform>().sizeDelta = new Vector2(w, HEIGHT);
	}
}
