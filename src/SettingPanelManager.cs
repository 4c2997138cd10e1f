/*
 * Runs the settings panel. Start wires the close, music, sound and six language buttons, then
 * selects the button that matches the current language. selectLanguageCallback moves the checkFlag
 * marker and, for English or Simplified Chinese, changes and saves the language. Any change
 * refreshes this panel's labels through updateLanguage and the start panel through
 * StartUIUpdateLanguage.
 */
using UnityEngine;

public class SettingPanelManager : MonoBehaviour {

	public GameObject closeButton;
	public GameObject checkFlag;
	public GameObject languageParentNodes;
	public GameObject MusicControllerButton;
	public GameObject SoundEffectControllerButton;
	public GameObject settingTile;
	public GameObject language;

	// Use this for initialization
	void Start () {
		UIEventListener.Get (closeButton.gameObject).onClick = this.ButtonClose;
		UIEventListener.Get (MusicControllerButton.gameObject).onClick = this.MusicControllButtonCallBack;
		UIEventListener.Get (SoundEffectControllerButton.gameObject).onClick = this.SoundEffectControllerButtonCallBack;

		if(languageParentNodes)
		{
			// Buttons are found by the names "language1" to "language6" under languageParentNodes.
			for(int n=0; n<6; ++n)
			{
				GameObject languageButton = languageParentNodes.transform.FindChild("language"+(n+1)).gameObject;
				UIEventListener.Get(languageButton).onClick = this.selectLanguageCallback;
			}
		}
      	else
		{
			Debug.Log("languageParentNodes : is null");
		}
		// Picking the button by the current language places the check mark on it when the panel
		// opens.
		if(Singleton<LanguageManager>.Instance.getLanguageType()==SystemLanguage.ChineseSimplified)
		{
			GameObject languageButton = languageParentNodes.transform.FindChild("language"+(5)).gameObject;
			selectLanguageCallback(languageButton);
		}
		else if(Singleton<LanguageManager>.Instance.getLanguageType()==SystemLanguage.English)
		{
			GameObject languageButton = languageParentNodes.transform.FindChild("language"+(1)).gameObject;
			selectLanguageCallback(languageButton);
		}

	}

	/// <summary>
	/// Builds each toggle label from the localized name plus "on" or "off", read from the current
	/// SoundManager state.
	/// </summary>
	void updateLanguage()
	{
		if(Singleton<SoundManager>.Instance.getSound())
		{
			SoundEffectControllerButton.transform.FindChild("Label").gameObject.GetComponent<UILabel>().text = Singleton<LanguageManager>.Instance.getLanguageByTID("sound")+Singleton<LanguageManager>.Instance.getLanguageByTID("on");
		}
		else
		{
			SoundEffectControllerButton.transform.FindChild("Label").gameObject.GetComponent<UILabel>().text = Singleton<LanguageManager>.Instance.getLanguageByTID("sound")+Singleton<LanguageManager>.Instance.getLanguageByTID("off");
		}
		
		if(Singleton<SoundManager>.Instance.getMusic())
		{
			MusicControllerButton.transform.FindChild("Label").gameObject.GetComponent<UILabel>().text = Singleton<LanguageManager>.Instance.getLanguageByTID("music")+Singleton<LanguageManager>.Instance.getLanguageByTID("on");
		}
		else
		{
			MusicControllerButton.transform.FindChild("Label").gameObject.GetComponent<UILabel>().text = Singleton<LanguageManager>.Instance.getLanguageByTID("music")+Singleton<LanguageManager>.Instance.getLanguageByTID("off");
		}

		settingTile.GetComponent<UILabel>().text = Singleton<LanguageManager>.Instance.getLanguageByTID("setting");
		
		language.GetComponent<UILabel>().text = Singleton<LanguageManager>.Instance.getLanguageByTID("language");
	}


	// Update is called once per frame
	void Update () {
	}


	public void selectLanguageCallback( GameObject obj )
	{
		Debug.Log("press Button "+obj.name);
		Singleton<AudioManager>.Instance.playButton();
		// Runs only when the tapped button has no child named "CheckFlag". The checkFlag object is
		// reparented under that button at x 90 with unit scale.
		if( obj.transform.FindChild("CheckFlag")==null && checkFlag!=null)
		{
			checkFlag.transform.parent = obj.transform;
			checkFlag.transform.localPosition = new Vector3(90,0,0);
			checkFlag.transform.localScale = new Vector3(1,1,1);
			if(obj.name=="language1")
			{
				Singleton<LanguageManager>.Instance.setLanguageType( SystemLanguage.English);
				Singleton<UserDataManager>.Instance.SetLanguage(SystemLanguage.English);
			}
			else if(obj.name=="language2")
			{

			}
			else if(obj.name=="language3")
			{
				
			}
			else if(obj.name=="language4")
			{
				
			}
			else if (obj.name == "language5")
			{
				Singleton<LanguageManager>.Instance.setLanguageType(SystemLanguage.ChineseSimplified);
				Singleton<UserDataManager>.Instance.SetLanguage(SystemLanguage.ChineseSimplified);
				
			}
			else if (obj.name == "language6")
			{
				
			}
			
			// Both this panel and the start panel are refreshed, since both show localized text.
			updateLanguage();
			StartUIUpdateLanguage();
		}   
		else
		{
		}   
	
	}

	public void SoundEffectControllerButtonCallBack( GameObject obj)
	{
		if( obj != null )
		{
			Singleton<AudioManager>.Instance.playButton();
			Singleton<SoundManager>.Instance.changeSound();
			updateLanguage();
		}
	}

	public void MusicControllButtonCallBack( GameObject obj)
	{
		if( obj != null )
		{
			Singleton<AudioManager>.Instance.playButton();
			Singleton<SoundManager>.Instance.changeMusic();
			updateLanguage();
		}
	}

	/// <summary>
	/// Closes this panel, then refreshes the start panel in case the language changed.
	/// </summary>
	public void ButtonClose( GameObject obj)
	{
		Singleton<AudioManager>.Instance.playButton();
		UIManager.PopUI();
		StartUIUpdateLanguage();
		
	}

	/// <summary>
	/// Finds the start UI and calls its LoginPanelManager.updateLanguage; if either the UI or the
	/// component is missing, nothing happens.
	/// </summary>
	void StartUIUpdateLanguage()
	{
		GameObject loginpanelobj = UIManager.GetUI(UIType.UI_Start);
		if(loginpanelobj)
		{
			LoginPanelManager loginpanel = loginpanelobj.GetComponent<LoginPanelManager>();
			if(loginpanel)
			{
				loginpanel.updateLanguage();
			}
		}
	}
}
