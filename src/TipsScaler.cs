using UnityEngine;

public class TipsScaler : MonoBehaviour {

	// Use this for initialization
	void Start () {
		float dm_width = Screen.width;
		float dm_height = Screen.height;
		// Scales against a 1136 by 640 layout, using the smaller ratio so the whole thing fits,
		// e.g. 1920 by 1080 gives min(1.69, 1.6875) = 1.6875.
		float scale_width = dm_width / 1136;
		float scale_height = dm_height / 640;
		float min_value = Mathf.Min (scale_width, scale_height);
		transform.localScale = Vector3.one * min_value;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
