using UnityEngine;

public class UIRootController : MonoBehaviour {

	// Use this for initialization
	void Awake () {
		UIRoot uiRoot = GetComponent<UIRoot>();
		// Equal minimum and maximum height set one pixel to one UI unit at this screen height.
		uiRoot.minimumHeight = Screen.height;
		uiRoot.maximumHeight = Screen.height;
	}
	
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
