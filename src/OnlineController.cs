/*
 * Sets a UIToggle's starting state from the saved online preference; a click copies a changed
 * toggle value into GameValues.OnNet and saves it.
 */
using UnityEngine;

public class OnlineController : MonoBehaviour {

	UIToggle m_UIToggle;

	// Use this for initialization
	void Start () {
		m_UIToggle = GetComponent<UIToggle>();
		m_UIToggle.startsActive = Singleton<UserDataManager>.Instance.getOnline();
	}

	// Update is called once per frame
	void Update () {
	
	}


	public void onClick()
	{
		if(Singleton<GameValues>.Instance.OnNet == m_UIToggle.value)
		{
			return;
		}
		Singleton<GameValues>.Instance.OnNet = m_UIToggle.value;

		Singleton<UserDataManager>.Instance.setOnline(Singleton<GameValues>.Instance.OnNet);
	}
}
