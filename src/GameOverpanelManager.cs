/*
 * Shows the end-of-round results and records their effect on saved arena data. Start reads the
 * final score and gets the base score by dividing out the online multiplier (online only) and the
 * arena multiplier. It counts the game for the current arena and fills the labels in initUI, which
 * also finds a beat ratio and may raise the stored best score. It then copies fight counts into
 * ConditionManager, unlocks arenas whose conditions now pass, checks skin unlocks and sends a
 * one-time analytics event per unlocked arena. The buttons return to the start screen or begin
 * another round.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameOverpanelManager : MonoBehaviour {
	public UILabel title;
	public UILabel Label_score;
	public UILabel score;
	public UILabel onlineLabel;
	public UILabel online;
	public UILabel arenaLabel;
	public UILabel arena;
	public UILabel Label_finalscore;
	public UILabel finalscore;
	public UILabel tips;
	public UIButton button_return;
	public UIButton button_again;
	public UILabel Label_return;
	public UILabel Label_again;
	/// <summary>
	/// Score before multipliers; e.g. a final 600 online with multiplier 2 in an arena with
	/// multiplier 3 gives 600 / 2 / 3 = 100, with integer division dropping remainders.
	/// </summary>
	int initscore;
	int nowscore;
	// Use this for initialization
	void Start ()
	{
		nowscore = Singleton<UserDataManager>.Instance.getFinalScore();
		initscore = nowscore;
		if (Singleton<GameValues>.Instance.OnNet) {
			initscore = initscore / Singleton<AgeManager>.Instance.onNetTimes;
		}
		initscore = initscore / Singleton<AgeManager>.Instance.getArenaTimes();
	    // Counts this game for the arena just played and saves at once.
	    Singleton<UserDataManager>.Instance.arenaData.arenaList[(int) Singleton<AgeManager>.Instance.arenaType].gameNumber++;
		Singleton<UserDataManager>.Instance.SaveArenaData();
		initUI();
		// Copies this match's fight counts from TempNetData into ConditionManager ahead of the
		// unlock checks that follow.
		Singleton<ConditionManager>.Instance.onLineBeatNum = Singleton<TempNetData>.Instance.fightNum;
		Singleton<ConditionManager>.Instance.onLineAboveMeBeatNum = Singleton<TempNetData>.Instance.topFightNum;
		checkArena (EArenaType.eHeigh);
		checkArena (EArenaType.eHot);
		checkArena (EArenaType.eDark);
		Singleton<ConditionManager>.Instance.checkSkinIsUnlock();

		report(EArenaType.eHeigh);
		report(EArenaType.eHot);
		report(EArenaType.eDark);
	}

	/// <summary>
	/// Sends the arena-new-player event at most once per arena: only for unlocked arenas whose
	/// report flag is unset, and the flag is set right after sending. The payload is a stored
	/// UserDataManager value joined to the arena's enum number by an underscore.
	/// </summary>
	void report(EArenaType type){
        if (!Singleton<UserDataManager>.Instance.getArena20161115Report(type) && Singleton<UserDataManager>.Instance.getArenaUnlock(type))
		{
			//不判断日期
				string str = Singleton<UserDataManager>.Instance.getArena20161115().ToString() + "_" + ((int)type).ToString();

                //系统统计
                UmengUtils.m_builder.SendMessageByID(GAEventType.ARENANEWGAMER, str);
                
                Singleton<UserDataManager>.Instance.setArena20161115Report(type);
		}
	}
	
	/// <summary>
	/// Only still-locked arenas are checked, and data is saved only when one becomes unlocked.
	/// </summary>
	void checkArena(EArenaType type){
		if(Singleton<UserDataManager>.Instance.arenaData.arenaList[(int) type].unlock == false){
			bool isUnlock = Singleton<ConditionManager>.Instance.checkUnlockTheArena(type) ;
			if(isUnlock){
				Singleton<UserDataManager>.Instance.arenaData.arenaList[(int) type].unlock = true;
				Singleton<UserDataManager>.Instance.SaveArenaData();
			}
			
		}
	}
	
	
	private void initUI(){
		//UI初始化
		title.text = Singleton<LanguageManager>.Instance.getLanguageByTID("game_over");
		Label_score.text = Singleton<LanguageManager>.Instance.getLanguageByTID("score");
		Label_finalscore.text = Singleton<LanguageManager>.Instance.getLanguageByTID("finalscore");
		
		score.text = initscore.ToString();
		finalscore.text = nowscore.ToString();
		onlineLabel.text = Singleton<LanguageManager>.Instance.getLanguageByTID((Singleton<GameValues>.Instance.OnNet == false)?"offline":"online");
		// Offline play shows X1 because Start divides by the online multiplier only when online.
		online.text = Singleton<GameValues>.Instance.OnNet == false ? "X1" :"X" + Singleton<AgeManager>.Instance.onNetTimes;
		arenaLabel.text =Singleton<LanguageManager>.Instance.getLanguageByTID(Singleton<AgeManager>.Instance.getArenaTID());
		arena.text = "X" + Singleton<AgeManager>.Instance.getArenaTimes();
		//击败率文本
		int beatscore = nowscore*100/100;
		Debug.Log("beatscore=" + beatscore);
		//检测文本配置表中，击败率的比例
		string ratio = "1%";
		List<BeatData> beatList = Singleton<GameValues>.Instance.m_beatList;
		// Entries are read as rising score thresholds: entry i applies when the score lies between
		// its score and the next one's, and the last entry covers any score at or above it. With
		// thresholds 0, 100, 500 a score of 250 gets entry 1's ratio, and a score of exactly 100
		// matches entry 0 first.
		for(int i = 0; i < beatList.Count; ++i){
			if(i == beatList.Count-1){
				if(beatscore >= beatList[i].score){
					ratio = beatList[i].ratio;
					break;
				}
			}
			else if(beatscore >= beatList[i].score && beatscore <= beatList[i+1].score){
				ratio = beatList[i].ratio;
				break;
			}
		}
		tips.text = "[000000]Derrotado Global[-][FFA300] " + ratio + " [-][000000]Game players[-]";
		Label_return.text = Singleton<LanguageManager>.Instance.getLanguageByTID("home");
		Label_again.text = Singleton<LanguageManager>.Instance.getLanguageByTID("restart");
		// Best scores are kept per arena, separately for online and offline play, and saved only
		// when beaten.
		if (Singleton<GameValues>.Instance.OnNet) {
			if(nowscore > Singleton<UserDataManager>.Instance.arenaData.arenaList[(int) Singleton<AgeManager>.Instance.arenaType].maxonlineScore){
				Singleton<UserDataManager>.Instance.arenaData.arenaList[(int) Singleton<AgeManager>.Instance.arenaType].maxonlineScore = nowscore;
				Singleton<UserDataManager>.Instance.SaveArenaData();
			}
		} else {
			if(nowscore > Singleton<UserDataManager>.Instance.arenaData.arenaList[(int) Singleton<AgeManager>.Instance.arenaType].maxofflineScore){
				Singleton<UserDataManager>.Instance.arenaData.arenaList[(int) Singleton<AgeManager>.Instance.arenaType].maxofflineScore = nowscore;
				Singleton<UserDataManager>.Instance.SaveArenaData();
			}
		}
	}

	// Update is called once per frame
	void Update ()
	{

	}
	
	/// <summary>
	/// Closes this panel and opens the start screen.
	/// </summary>
	public void OnButtonReturn(){
		Singleton<AudioManager>.Instance.playButton();
		UIManager.PopUI ();
		UIManager.CreateUI(UIType.UI_Start);
	}
	
	/// <summary>
	/// Online, a new round starts with a register request under the same nickname; offline, the
	/// panel closes, a map id is picked, game values reset, a game-count event is sent and the
	/// random map is built.
	/// </summary>
	public void OnButtonAgain(){
		Singleton<AudioManager>.Instance.playButton();
		if(Singleton<GameValues>.Instance.OnNet)
		{
			Singleton<BattleStartNet>.Instance.requestRegister(Singleton<TempNetData>.Instance.nickName);
		}else{
			UIManager.PopUI ();
			Singleton<MapRandomer>.Instance.randomMapId();
			Singleton<GameValues>.Instance.playAgain();
			UmengUtils.m_builder.SendMessageByID (GAEventType.GAMENUMBER);
			Singleton<MapRandomer>.Instance.randomMap();
		}
	}
}
