/*
 * Scales the button by the smaller of the screen/1280 and screen/720 ratios, applies that factor
 * to its UIButtonScale hover and pressed sizes, and anchors it bottom-left. At 1920x1080 the
 * factor is 1.5, placing it 273 right and 94.5 up.
 */
using UnityEngine;

public class UIStartRateButtonController : MonoBehaviour {

	// Use this for initialization
	void Start () {
		float dm_width = Screen.width;
		float dm_height = Screen.height;
		float scale_width = dm_width / 1280;
		float scale_height = dm_height / 720;
		float min_value = Mathf.Min (scale_width, scale_height);
		transform.localScale = Vector3.one * min_value;
		UIButtonScale buttonScale = GetComponent<UIButtonScale>();
		if (buttonScale) {
			buttonScale.hover *= min_value;
			buttonScale.pressed *= min_value;
		}
		transform.localPosition = new Vector3 (- Screen.width / 2f + 182 * min_value, - Screen.height / 2f + 63 * min_value, 1.0f);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
