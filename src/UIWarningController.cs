using UnityEngine;

public class UIWarningController : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Stays up until the warning end event fires, then destroys itself.
		EventDispatcher.instance.AddEventListener (EventNameList.eEventUIWarningEnd, onCallBack);
	}

	private void onCallBack (object data) {
		Destroy (gameObject);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnDestroy () {
		EventDispatcher.instance.RemoveEventListener (EventNameList.eEventUIWarningEnd, onCallBack);
	}
}
