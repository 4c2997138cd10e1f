/*
 * Runs the start screen. Awake subscribes to the hide-login event. Start restores the nickname,
 * arena choice and localized labels, then initUI sets score visibility, arena arrows, lock state
 * and button layout. The arrow handlers step arenaIndex within 1..4, store the choice in
 * AgeManager and UserDataManager, and redraw colours and unlock progress through
 * updateUILockState. The online start path checks the nickname, reloads skill tables and then
 * either closes the panel or asks BattleStartNet to register. The offline path loads tables, picks
 * a map and closes all UI itself. onHideLoginView and OnOfflineButton each remove the listener
 * that Awake added.
 */
using UnityEngine;
using System;

public class LoginPanelManager : MonoBehaviour {

	public GameObject logo;
	public UIPanel loginPanel;
	public UILabel currentScore;
	public UILabel bestScore;
	public UIInput inputItem;
	public UILabel inputLabel;
	public UIButton startButton;
	public UIButton offlineButton;
	public UIButton settingButton;
	public UIButton skillButton;
	public UIButton rateButton;
	public UIButton testButton;
	public UIPlayTween panelInAnim;
	public UILabel collectPercent;
	/// <summary>
	/// Progress label under lockobj's "lock_con" child, found in Start; updateUILockState fills it
	/// with coloured unlock-progress text.
	/// </summary>
	private UILabel lock_con;
	public GameObject testObj;
	public GameObject unlockobj;
	public GameObject lockobj;
	public UIButton chooseSkinButton;
	public UILabel skinLabel;
	public UILabel howtoUnlockLabel;
	public UILabel nextArenaUnlockSkillLabel;
	/// <summary>
	/// "StartLabel" children of the two start buttons; the press handlers shift them vertically.
	/// </summary>
	private Transform startlabel;
	private Transform offlinelabel;
	/// <summary>
	/// Resting y of the button labels; a pressed label sits m_y (13) units lower.
	/// </summary>
	private float labely;

	private bool startPress;
	private bool offlinePress;

	UILabel label_arenaname;
	UISprite sprite_arenaicon;

	public UISprite title_top;
	public UISprite title_left;
	public UISprite title_right;
	public UIButton buttonLeft;
	public UIButton buttonRight;

	public UIButton soundButton;

	private float m_y = 13;
	/// <summary>
	/// Currently shown arena, kept between minArenaIndex and arenaMaxIndex; Start replaces this
	/// default with the saved arena type.
	/// </summary>
	private int arenaIndex = 1;
	private int arenaMaxIndex = 4;
	private int minArenaIndex = 1;
	void Awake()
	{
		// The listener stays registered until onHideLoginView or OnOfflineButton removes it.
		EventDispatcher.instance.AddEventListener(EventNameList.eEventUIHideLoginView, onHideLoginView);
	}

	// Use this for initialization
	void Start () {
		loginPanel.depth = 101;
		// Path lookups; if any node on the path is missing, Find returns null and this line throws
		// a NullReferenceException.
		label_arenaname = transform.Find ("Container").Find ("title").Find ("arena_name").GetComponent<UILabel>();
		sprite_arenaicon = transform.Find ("Container").Find ("arena_icon").GetComponent<UISprite>();
		// Restores the last chosen arena so the panel reopens on it; initUI then copies it into
		// AgeManager.
		arenaIndex = (int)Singleton<UserDataManager>.Instance.getArenaType();


		inputItem.transform.Find("Label").GetComponent<UILabel>().text = Singleton<LanguageManager>.Instance.getLanguageByTID("inputname");
		inputItem.value = Singleton<UserDataManager>.Instance.getNickName();

		Singleton<TempNetData>.Instance.gameState = GameState.E_Game_In_Start;

		startlabel = startButton.transform.Find( "StartLabel" );
		offlinelabel = offlineButton.transform.Find( "StartLabel" );

		startlabel.GetComponent<UILabel>().text = Singleton<LanguageManager>.Instance.getLanguageByTID("online_game");
		offlinelabel.GetComponent<UILabel>().text = Singleton<LanguageManager>.Instance.getLanguageByTID("offline_game");
		lock_con = lockobj.transform.Find("lock_con").GetComponent<UILabel>();
		howtoUnlockLabel.text = Singleton<LanguageManager>.Instance.getLanguageByTID("login_howtounlock");

		// The red dot on the skin button is shown only while the saved new-skin flag is set;
		// ChooseSkinButtonCallBack hides it and clears the flag.
		if(chooseSkinButton != null)
		{
			UIEventListener.Get(chooseSkinButton.gameObject).onClick = ChooseSkinButtonCallBack;
			if(Singleton<UserDataManager>.Instance.getIsNewSkinUnlock())
			{
				Transform tran = chooseSkinButton.transform.FindChild("redot");
				if(tran)
				{
					tran.gameObject.SetActive(true);
				}
			}
		}

		testObj.SetActive(Debugger.ifStartUIShowTesting);

		// initUI must run after the lookups above, because it writes label_arenaname and lock_con.
		initUI();
		Singleton<GameValues>.Instance.isTestPlayer = Singleton<UserDataManager>.Instance.getTesting();
		// In testing mode the online start is pressed automatically every second, starting after
		// one second, with no user input.
		if(Singleton<GameValues>.Instance.isTesting)
		{
			InvokeRepeating("OnStartButtonClick", 1, 1);
		}
	}

	/// <summary>
	/// Opens the skin panel. If a new skin was flagged, it also hides the red dot and clears the
	/// saved flag, so the dot stays hidden on later visits.
	/// </summary>
	void ChooseSkinButtonCallBack(GameObject obj)
	{
		Singleton<AudioManager>.Instance.playButton();
		UIManager.CreateUI(UIType.UI_ChooseSkinPanel);
		if(chooseSkinButton != null && Singleton<UserDataManager>.Instance.getIsNewSkinUnlock())
		{
			Transform tran = chooseSkinButton.transform.FindChild("redot");
			if(tran)
			{
				tran.gameObject.SetActive(false);
			}
			Singleton<UserDataManager>.Instance.setIsNewSkinUnlock(false);
		}
		
	}
	/// <summary>
	/// Reapplies localized text after a language change; SettingPanelManager calls it on the start
	/// panel. Score label visibility is left as initUI set it, and only the text is rewritten.
	/// </summary>
	public void updateLanguage()
	{
		inputItem.transform.Find("Label").GetComponent<UILabel>().text = Singleton<LanguageManager>.Instance.getLanguageByTID("inputname");
		startlabel.GetComponent<UILabel>().text = Singleton<LanguageManager>.Instance.getLanguageByTID("online_game");
		offlinelabel.GetComponent<UILabel>().text = Singleton<LanguageManager>.Instance.getLanguageByTID("offline_game");
		int curScore = Singleton<UserDataManager>.Instance.getFinalScore();
		int bestscore = Singleton<UserDataManager>.Instance.getBestScore();
		if( bestscore != 0 )
		{
			currentScore.text = Singleton<LanguageManager>.Instance.getLanguageByTID("currentscore") + curScore;
			bestScore.text = Singleton<LanguageManager>.Instance.getLanguageByTID("bestscore") + bestscore;
		}

		if(Singleton<AgeManager>.Instance.getArenaUnlock(EArenaType.eHeigh))
		{
			label_arenaname.text = Singleton<LanguageManager>.Instance.getLanguageByTID(Singleton<AgeManager>.Instance.getArenaTidByType(arenaIndex));
		}
		else
		{
			label_arenaname.text = Singleton<LanguageManager>.Instance.getLanguageByTID(Singleton<AgeManager>.Instance.getArenaTidByType(arenaIndex));
		}

		if(skinLabel)
		{
			skinLabel.text = Singleton<LanguageManager>.Instance.getLanguageByTID("role");
		}
		if (howtoUnlockLabel.isVisible) {
			howtoUnlockLabel.text = Singleton<LanguageManager>.Instance.getLanguageByTID("login_howtounlock");
		}
		// The unlock hint and progress text are rebuilt only while the arena shown is locked.
		if(lockobj.activeSelf)
		{
			updateUILockState();
		}

	}

	/// <summary>
	/// Sets the panel's first visual state from saved data. A best score of zero hides both score
	/// labels. The arena arrows stay hidden until at least one game has been played in the low
	/// arena.
	/// </summary>
	void initUI()
	{
		int curScore = Singleton<UserDataManager>.Instance.getFinalScore();
		int bestscore = Singleton<UserDataManager>.Instance.getBestScore();
		if( bestscore == 0 )
		{
			currentScore.gameObject.SetActive(false);
			bestScore.gameObject.SetActive(false);
		}
		else
		{
			currentScore.gameObject.SetActive(true);
			bestScore.gameObject.SetActive(true);
			currentScore.text = Singleton<LanguageManager>.Instance.getLanguageByTID("currentscore") + curScore;
			bestScore.text = Singleton<LanguageManager>.Instance.getLanguageByTID("bestscore") + bestscore;
		}


		// Sets the shared arena type before any skill table load, because initCSV reads its weight
		// path from AgeManager.
		Singleton<AgeManager>.Instance.arenaType = (EArenaType)arenaIndex;
		if(Singleton<UserDataManager>.Instance.arenaData.arenaList[(int)EArenaType.eLow].gameNumber >= 1)
		{
			// At an end of the range only the arrow pointing out of range is hidden. Example: at
			// index 4, only buttonRight is hidden.
			if(arenaIndex == minArenaIndex)
			{
				buttonLeft.gameObject.SetActive(false);
			}
			if(arenaIndex == arenaMaxIndex)
			{
				buttonRight.gameObject.SetActive(false);
			}
			label_arenaname.text = Singleton<LanguageManager>.Instance.getLanguageByTID(Singleton<AgeManager>.Instance.getArenaTidByType(arenaIndex));
		}
		else
		{
			buttonLeft.gameObject.SetActive(false);
			buttonRight.gameObject.SetActive(false);
			label_arenaname.text = Singleton<LanguageManager>.Instance.getLanguageByTID(Singleton<AgeManager>.Instance.getArenaTidByType(arenaIndex));
		}

		skinLabel.text = Singleton<LanguageManager>.Instance.getLanguageByTID("role");
		updateUILockState();
		if (Singleton<UserDataManager>.Instance.getShowHeighGuide()) {
			// This only writes a log line when the guide flag is set.
			Debugger.Log("==========显示第一次新手引导==========");
		}
		updateTest ();

		Vector3 vsSetting = settingButton.transform.parent.localPosition;
		Vector3 vsRate = rateButton.transform.parent.localPosition;

		// The scale is the smaller of the width and height ratios to 1280x720. Example: at
		// 1920x1080 both ratios are 1.5, so the rate button sits 135 units right of the setting
		// button.
		float screenWidth = (float)Screen.width / (float)( 1280.0 / (100 / 100.0));
		float screenHeight = (float)Screen.height / (float)( 720.0 / (100 / 100.0));
		float scale = Mathf.Min (screenWidth, screenHeight);
		rateButton.transform.parent.localPosition = new Vector3(vsSetting.x + scale*90.0f,vsSetting.y,vsSetting.z);
		updateSoundBtnImg ();
	}

	// Update is called once per frame
	void Update () {

	}

	/// <summary>
	/// Logs the stats of arena entries 1 to 4, which requires arenaList to hold at least five
	/// entries.
	/// </summary>
	void DebugArenaData()
	{
		for(int n = 1; n < 5; ++n)
		{
			Debug.Log("===================="+((EArenaType)n)+"====================");
			Debug.Log(((EArenaType)n)+" unlock "+Singleton<UserDataManager>.Instance.arenaData.arenaList[n].unlock);
			Debug.Log(((EArenaType)n)+" gameNumber "+Singleton<UserDataManager>.Instance.arenaData.arenaList[n].gameNumber);
			Debug.Log(((EArenaType)n)+" killoffline "+Singleton<UserDataManager>.Instance.arenaData.arenaList[n].killoffline);
			Debug.Log(((EArenaType)n)+" killonline "+Singleton<UserDataManager>.Instance.arenaData.arenaList[n].killonline);
			Debug.Log(((EArenaType)n)+" killofflineover "+Singleton<UserDataManager>.Instance.arenaData.arenaList[n].killofflineover);
			Debug.Log(((EArenaType)n)+" killonlineover "+Singleton<UserDataManager>.Instance.arenaData.arenaList[n].killonlineover);
			Debug.Log(((EArenaType)n)+" maxHPoffline "+Singleton<UserDataManager>.Instance.arenaData.arenaList[n].maxHPoffline);
			Debug.Log(((EArenaType)n)+" maxHPonline "+Singleton<UserDataManager>.Instance.arenaData.arenaList[n].maxHPonline);
			Debug.Log(((EArenaType)n)+" maxofflineScore "+Singleton<UserDataManager>.Instance.arenaData.arenaList[n].maxofflineScore);
			Debug.Log(((EArenaType)n)+" maxonlineScore "+Singleton<UserDataManager>.Instance.arenaData.arenaList[n].maxonlineScore);
		}
		Debug.Log("===================="+(EArenaType.eALL)+"====================");
	}
	/// <summary>
	/// Tints the title and arrows with the colour of the current arena and sets the icon sprite. It
	/// then shows either the unlocked group or the lock group with progress text.
	/// </summary>
	void updateUILockState()
	{
		UnityEngine.Color arenacolor = Singleton<AgeManager>.Instance.getArenaColor(arenaIndex);
		title_top.color = arenacolor;
		title_left.color = arenacolor;
		title_right.color = arenacolor;
		buttonLeft.GetComponent<UISprite>().color = arenacolor;
		// Setting the default, hover and pressed colours to the same value keeps the arrow tint
		// unchanged when touched; UpdateColor(true) applies it at once.
		buttonLeft.defaultColor = arenacolor;
		buttonLeft.hover = arenacolor;
		buttonLeft.pressed = arenacolor;
		buttonLeft.UpdateColor(true);
		buttonRight.GetComponent<UISprite>().color = arenacolor;
		buttonRight.defaultColor = arenacolor;
		buttonRight.hover = arenacolor;
		buttonRight.pressed = arenacolor;
		buttonRight.UpdateColor(true);
		// The sprite name is built from the index, so index 3 gives "arena_icon_3".
		sprite_arenaicon.spriteName = "arena_icon_"+arenaIndex;
		if(Singleton<AgeManager>.Instance.getArenaUnlock((EArenaType)arenaIndex))
		{
			unlockobj.SetActive(true);
			lockobj.SetActive(false);
		}
		else
		{
			unlockobj.SetActive(false);
			lockobj.SetActive(true);
			if(nextArenaUnlockSkillLabel)
			{
				// Only three locked arenas get progress text; for any other index the hint label
				// and lock_con keep their previous text.
				switch(arenaIndex)
				{
				case (int)EArenaType.eHeigh:
					nextArenaUnlockSkillLabel.text = " +5 MAPAS +30 Habilidades";
					string lock_con2 = "Melhor pontuação chegar   ";
					UserArenaData userArenaData2 = Singleton<UserDataManager>.Instance.GetArenaData();
					// Progress is the higher of the low arena's best offline and best online
					// scores. Example: offline 1800 and online 2100 show 2100/2500. The
					// [RRGGBB]...[-] parts are NGUI colour tags.
					float killcon = userArenaData2.arenaList[(int)EArenaType.eLow].maxofflineScore;
					if(killcon < userArenaData2.arenaList[(int)EArenaType.eLow].maxonlineScore)
					{
						killcon = userArenaData2.arenaList[(int)EArenaType.eLow].maxonlineScore;
					}
					lock_con.text = "[575454]"+ lock_con2 + "[-][35BF15]"+killcon+"[-][575454]/2500[-]";
					break;
				case (int)EArenaType.eHot:
					nextArenaUnlockSkillLabel.text = "Infinito Emissão contínua";
					string lock_con3 = Singleton<LanguageManager>.Instance.getLanguageByTID(Singleton<AgeManager>.Instance.getArenaTidByType((int)EArenaType.eHeigh))+" Matar o número   ";
					UserArenaData userArenaData1 = Singleton<UserDataManager>.Instance.GetArenaData();
					// Progress is the sum of offline and online kills in the previous arena.
					// Example: 120 offline plus 50 online shows 170/200.
					float killcon1 = userArenaData1.arenaList[(int)EArenaType.eHeigh].killoffline+userArenaData1.arenaList[(int)EArenaType.eHeigh].killonline;
					lock_con.text = "[575454]"+ lock_con3 + "[-][35BF15]"+killcon1+"[-][575454]/200[-]";
					break;
				case (int)EArenaType.eDark:
					nextArenaUnlockSkillLabel.text = "Use lanterna iluminar a Frente";
					string lock_con4 = Singleton<LanguageManager>.Instance.getLanguageByTID(Singleton<AgeManager>.Instance.getArenaTidByType((int)EArenaType.eHot))+"Matar o número";
					UserArenaData userArenaData = Singleton<UserDataManager>.Instance.GetArenaData();
					float killcon2 = userArenaData.arenaList[(int)EArenaType.eHot].killoffline+userArenaData.arenaList[(int)EArenaType.eHot].killonline;
					lock_con.text = "[575454]"+ lock_con4 + "[-]   [35BF15]"+killcon2+"[-][575454]/300[-]";
					break;
				}

			}
		}
	}

	/// <summary>
	/// Replaces the input text with NetUtil's filtered version on every change.
	/// </summary>
	public void onNameChange()
	{
		inputItem.value = NetUtil.replaceSpecialString(inputItem.value);
	}

	public void OnStartButtonClick()
	{
		Singleton<AudioManager>.Instance.playButton();
		
		// An empty name shows a tip instead of starting. The tip appears 20% of the screen height
		// up and, after one second, slides another 10% up over 0.3 s. Example: at a height of 720
		// it moves from 144 to 216.
		if(inputItem.value.Length == 0)
		{
			GameObject tipsObj = Instantiate( (Resources.Load("prefab/Tips/tips1")) ) as GameObject;
			tipsObj.transform.parent = Singleton<GameValues>.Instance.UITipsPanel.transform;
			tipsObj.transform.localScale = Vector3.one * 1.0f;
			tipsObj.transform.localPosition = new Vector3( 0, Screen.height / 10.0f * 2.0f, 0 );
			UILabel tipsLabel = tipsObj.GetComponent<UILabel>();
			tipsLabel.text = "digite seu apelido";
			UISprite tipSpirite = tipsObj.transform.Find("bg").GetComponent<UISprite>();
			// The tip background is 500 units wider than the label text.
			tipSpirite.width = tipsLabel.width + 500;
			TweenPosition pp = tipsObj.AddComponent<TweenPosition>();
			pp.from = tipsObj.transform.localPosition;
			pp.to = tipsObj.transform.localPosition + new Vector3( 0, Screen.height / 10.0f * 1.0f , 0 );
			pp.duration = 0.3f;
			pp.delay = 1.0f;
			
			pp.PlayForward();
			return;
		}

		// Online mode is set before the tables load, and initCSV reads its weight path from the
		// arena selection.
		Singleton<GameValues>.Instance.OnNet = true;
		initCSV();
		initMap();

		// Test players get a random trimmed name instead of the typed one.
		if(Singleton<GameValues>.Instance.isTestPlayer)
		{
			Singleton<TempNetData>.Instance.nickName = Singleton<GameValues>.Instance.getRandomName().Trim();
		}
		else
		{
			Singleton<TempNetData>.Instance.nickName = inputItem.value;
		}

		
		string curName = Singleton<UserDataManager>.Instance.getNickName();
		// The typed name is saved only when no non-blank nickname is stored; a stored name is
		// never overwritten here.
		if(curName.Trim().Length == 0)
		{
			Singleton<UserDataManager>.Instance.setNickName(Singleton<TempNetData>.Instance.nickName);
		}
		

      
		UmengUtils.m_builder.SendMessageByID(GAEventType.NETGAMENUMBER);
		Singleton<GameValues>.Instance.clear();
	
		// On a first game the panel closes at once through onHideLoginView. Otherwise registration
		// with the typed nickname is requested, and the panel stays open.
		if(Singleton<UserDataManager>.Instance.getIsFirstGame() || !Singleton<GameValues>.Instance.OnNet)
		{
			onHideLoginView(null);
		}
		else
		{
			if(Singleton<GameValues>.Instance.isTestPlayer)
			{
				Singleton<GameValues>.Instance.isTesting = true;
			}
			Singleton<BattleStartNet>.Instance.requestRegister(Singleton<TempNetData>.Instance.nickName);
		}
	}

	/// <summary>
	/// Lowers the label by m_y while the button is held and restores it on release.
	/// </summary>
	private void OnStartButtonPress( GameObject go, bool state )
	{
		startPress = state;
		if( state )
			startlabel.localPosition = new Vector3( 0, labely - m_y, 0 );
		else
			startlabel.localPosition = new Vector3( 0, labely, 0 );
	}

	private void OnStartButtonHover( GameObject go, bool state )
	{
		Debugger.Log("OnStartButtonHover " + state);
	}
	
	private void OnOfflineButtonPress( GameObject go, bool state )
	{
		offlinePress = state;
		if( state )
			offlinelabel.localPosition = new Vector3( 0, labely - m_y, 0 );
		else
			offlinelabel.localPosition = new Vector3( 0, labely, 0 );
	}

	/// <summary>
	/// Starts play, removes the event listener so that later dispatches no longer reach this panel,
	/// then closes every open UI.
	/// </summary>
	void onHideLoginView( object data )
	{

		Singleton<GameValues>.Instance.playAgain();
		EventDispatcher.instance.RemoveEventListener(EventNameList.eEventUIHideLoginView, onHideLoginView);
		UIManager.PopAll();
	}

	public void OnSkillListButton()
	{
		UIManager.CreateUI(UIType.UI_SkillList);
	}
	
	/// <summary>
	/// Offline start. The button is disabled at once and online mode is cleared before the tables
	/// load. A map id is picked before playAgain; the map itself is randomized only after the first
	/// game.
	/// </summary>
	public void OnOfflineButton()
	{
		Singleton<AudioManager>.Instance.playButton();
		offlineButton.enabled = false;
		Singleton<GameValues>.Instance.OnNet = false;

		initMap();
		initCSV();
		Singleton<TempNetData>.Instance.nickName = inputItem.value;
		Singleton<UserDataManager>.Instance.setNickName(inputItem.value);
		Singleton<MapRandomer>.Instance.randomMapId();
		Singleton<GameValues>.Instance.playAgain();
		EventDispatcher.instance.RemoveEventListener(EventNameList.eEventUIHideLoginView, onHideLoginView);
		UIManager.PopAll();
		UmengUtils.m_builder.SendMessageByID(GAEventType.GAMENUMBER);
		if(!Singleton<UserDataManager>.Instance.getIsFirstGame())
		{
			Singleton<MapRandomer>.Instance.randomMap();
		}
		
	}
	
	public void OnSettingButton()
	{
		Singleton<AudioManager>.Instance.playButton();
		UIManager.CreateUI(UIType.UI_SettingPanel);
	}

	/// <summary>
	/// Toggles sound in SoundManager, then redraws the button sprite from the new state.
	/// </summary>
	public void onSoundButton()
	{
		Singleton<AudioManager>.Instance.playButton();
		Singleton<SoundManager>.Instance.changeSound();
		updateSoundBtnImg();
	}

	void updateSoundBtnImg()
	{
		if(Singleton<SoundManager>.Instance.getSound())
		{
			soundButton.normalSprite = "voice_on";
		}
		else
		{
			soundButton.normalSprite = "voice_off";
		}
	}
	public void OnRateButton()
	{
		Singleton<AudioManager>.Instance.playButton();
		RateManager.OpenUrl();
	}
	
	/// <summary>
	/// Flips the test-player flag, saves it, and updates the test button labels from the saved
	/// value.
	/// </summary>
	public void OnTestButton()
	{
		Singleton<GameValues>.Instance.isTestPlayer = !Singleton<GameValues>.Instance.isTestPlayer;

		Singleton<UserDataManager>.Instance.setTesting(Singleton<GameValues>.Instance.isTestPlayer);
		updateTest();
	}
	public void OnChangeNameButton()
	{
		Singleton<AudioManager>.Instance.playButton();
		inputItem.value = Singleton<GameValues>.Instance.getRandomName();
	}

	/// <summary>
	/// The label text and sprite follow the saved testing flag, not GameValues.isTestPlayer.
	/// </summary>
	void updateTest()
	{
		if(Singleton<UserDataManager>.Instance.getTesting())
		{
			testButton.transform.Find("SkillLabel").GetComponent<UILabel>().text = "testing";
			testButton.transform.Find("SkillLabel_shadow").GetComponent<UILabel>().text = "testing";
			testButton.normalSprite = "voice";
		}
		else
		{
			testButton.transform.Find("SkillLabel").GetComponent<UILabel>().text = "dont test";
			testButton.transform.Find("SkillLabel_shadow").GetComponent<UILabel>().text = "dont test";
			testButton.normalSprite = "mute";
		}
	}

	/// <summary>
	/// Steps to the previous arena and saves the choice. Example: moving from 4 to 3 shows the
	/// right arrow again, and reaching 1 hides the left arrow.
	/// </summary>
	public void OnButtonLeft()
	{
		Singleton<AudioManager>.Instance.playButton();
		if(arenaIndex == minArenaIndex)
		{
			return;
		}
		arenaIndex--;
		if(arenaIndex == minArenaIndex)
		{
			buttonLeft.gameObject.SetActive(false);
		}
		if(arenaIndex == arenaMaxIndex - 1)
		{
			buttonRight.gameObject.SetActive(true);
		}
		label_arenaname.text = Singleton<LanguageManager>.Instance.getLanguageByTID(Singleton<AgeManager>.Instance.getArenaTidByType(arenaIndex));
		Singleton<AgeManager>.Instance.arenaType = (EArenaType)arenaIndex;
		Singleton<UserDataManager>.Instance.setArenaType(Singleton<AgeManager>.Instance.arenaType);
		updateUILockState();
	}

	/// <summary>
	/// Steps to the next arena and saves the choice. Example: moving from 1 to 2 shows the left
	/// arrow again, and reaching 4 hides the right arrow.
	/// </summary>
	public void OnButtonRight()
	{
		Singleton<AudioManager>.Instance.playButton();
		if(arenaIndex == arenaMaxIndex)
		{
			return;
		}
		arenaIndex++;
		if(arenaIndex == arenaMaxIndex)
		{
			buttonRight.gameObject.SetActive(false);
		}
		if(arenaIndex == minArenaIndex + 1)
		{
			buttonLeft.gameObject.SetActive(true);
		}
		label_arenaname.text = Singleton<LanguageManager>.Instance.getLanguageByTID(Singleton<AgeManager>.Instance.getArenaTidByType(arenaIndex));
		Singleton<AgeManager>.Instance.arenaType = (EArenaType)arenaIndex;
		Singleton<UserDataManager>.Instance.setArenaType(Singleton<AgeManager>.Instance.arenaType);
		updateUILockState();
		// The first-unlock setter is called only when its getter reports true.
		if(Singleton<UserDataManager>.Instance.getArenaHeighFirstUnlock())
		{
			Singleton<UserDataManager>.Instance.setArenaHeighFirstUnlock();
		}
	}

	/// <summary>
	/// Empties the SkillManager collections, then replaces them with tables freshly loaded from CSV
	/// resources; the weight table path comes from AgeManager.
	/// </summary>
	private void initCSV()
	{
		Singleton<SkillManager>.Instance.m_SkillList.Clear();
		Singleton<SkillManager>.Instance.m_SkillMask.Clear();
		Singleton<SkillManager>.Instance.m_skillWeight.Clear();
		Singleton<SkillManager>.Instance.m_skillContent.Clear();

		Singleton<SkillManager>.Instance.m_SkillList = LoadSkill.getSkillDictionary("CSV/skill");
		Singleton<SkillManager>.Instance.m_SkillMask = LoadSkill.getSkillMask("CSV/skillmask");
		Singleton<SkillManager>.Instance.m_skillWeight = LoadSkill.getSkillWeight( Singleton<AgeManager>.Instance.getSkillWeightPath() );
		Singleton<SkillManager>.Instance.m_skillContent = LoadSkill.getSkillContentt( "CSV/skillcontent" );
	}

	private void initMap()
	{
	}

}
