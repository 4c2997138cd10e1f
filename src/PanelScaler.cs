using UnityEngine;

public class PanelScaler : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		// Multiplies the existing scale, so at 1136 wide it is unchanged and at 568 wide it is
		// halved.
		transform.localScale = transform.localScale *Screen.width/1136;
	}
	
	// Update is called once per frame
	void Update () {
	}
}
