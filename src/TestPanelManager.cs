using UnityEngine;

public class TestPanelManager : MonoBehaviour {

	public UILabel label;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Closes the panel by destroying its own object.
	/// </summary>
	public void OnCloseButton () {
		Destroy (gameObject);
	}

	public void Log (string log) {
		label.text = log;
	}
}
