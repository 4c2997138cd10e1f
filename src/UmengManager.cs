using UnityEngine;

public class UmengManager : MonoBehaviour {
	bool isPause = true;
	// Use this for initialization
	void Start () {
		// Kept across scene loads so one object tracks the whole session.
		DontDestroyOnLoad (transform.gameObject); 

		Umeng.Analytics.onResume(Umeng.Analytics.AppKey,Umeng.Analytics.ChannelId);
		}

	/// <summary>
	/// Alternates on each call, pausing first because the flag starts true.
	/// </summary>
	void OnApplicationPause(){
		if (isPause) {
			Umeng.Analytics.onPause();
		} else {
			Umeng.Analytics.onResume(Umeng.Analytics.AppKey,Umeng.Analytics.ChannelId);
		}
		isPause = !isPause;
	}

	void OnApplicationQuit(){
		Umeng.Analytics.onKillProcess ();
	}

}
