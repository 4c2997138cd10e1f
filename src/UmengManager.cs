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
	/// Reports the state the engine passes: a pause, or a resume.
	/// </summary>
	void OnApplicationPause(bool pause){
		isPause = pause;
		if (isPause) {
			Umeng.Analytics.onPause();
		} else {
			Umeng.Analytics.onResume(Umeng.Analytics.AppKey,Umeng.Analytics.ChannelId);
		}
	}

	void OnApplicationQuit(){
		Umeng.Analytics.onKillProcess ();
	}

}
