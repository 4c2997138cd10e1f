/*
 * Checks the start menu from the outside by clicking buttons, setting inputs and restarting the
 * boot. Boot.Start() begins from empty saved data, while Boot.Start(keepPrefs: true) restarts and
 * keeps it. This lets a test write data or change a setting, restart, and see what the fresh menu
 * loads. Widgets are looked up by hierarchy path, and Go searches under the login panel so it can
 * reach objects that are hidden.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>The start menu's jobs, through its buttons, inputs and saved data.</summary>
public class StartMenuTests
{

	static UserDataManager Data { get { return Singleton<UserDataManager>.Instance; } }

	/// <summary>A start menu object, shown or not.</summary>
	static GameObject Go(string path) { return Boot.Find("LoginPanel(Clone)").transform.Find(path).gameObject; }
	/// <summary>
	/// Text and Sprite read the label text or sprite name of the object found at the path.
	/// </summary>
	static string Text(string path) { return Boot.Find(path).GetComponent<UILabel>().text; }
	static string Sprite(string path) { return Boot.Find(path).GetComponent<UISprite>().spriteName; }
	static UIInput Input { get { return Go("inputItem").GetComponent<UIInput>(); } }

	[Fact]
	public void FirstStartShowsNicknameInputAndTheLockedInFirstArenaWithoutScores()
	{
		Boot.Start();
		// With no saved nickname, the placeholder shows and the input is empty. Both score labels
		// stay hidden until scores exist.
		Assert.Equal("Enter your nickname", Text("inputItem/Label"));
		Assert.Equal("", Input.value);
		Assert.False(Go("currentScore").activeSelf);
		Assert.False(Go("bestScore").activeSelf);
		Assert.Equal("Novice Arena", Text("Container/title/arena_name"));
		Assert.Equal("arena_icon_1", Sprite("Container/arena_icon"));
		// Arena 1 is open, so the unlocked block is shown instead of the lock progress.
		Assert.True(Go("Container/unlockobj").activeSelf);
		Assert.False(Go("Container/lockobj").activeSelf);
		// No game played in arena 1 yet: no browsing.
		Assert.False(Go("Container/buttonLeft").activeSelf);
		Assert.False(Go("Container/buttonRight").activeSelf);
		Assert.Equal("Play online", Text("startButton/StartLabel"));
		// The red dot stays off until a new skin has been unlocked.
		Assert.Equal("Role", Text("role/chooseSkinButton/skinLabel"));
		Assert.False(Go("role/chooseSkinButton/redot").activeSelf);
	}

	[Fact]
	public void TypedNicknameKeepsNameCharactersAndTheDiceDrawsAListedName()
	{
		Boot.Start();
		Input.value = "Bo b<i>!";
		// The space, angle brackets and "!" are stripped as the value is set, leaving only the
		// letters.
		Assert.Equal("Bobi", Input.value);
		Boot.Click("changeNameButton");
		// The dice must change the name, and the new one must come from LoadSkill's name list and
		// also show in the label.
		Assert.NotEqual("Bobi", Input.value);
		Assert.Contains(Input.value, LoadSkill.getNameList());
		Assert.Equal(Input.value, Text("inputItem/Label"));
	}

	[Fact]
	public void ArenaArrowsBrowseTheFourArenasWithTheirLockProgressOnceArenaOneWasPlayed()
	{
		Boot.Start();
		UserArenaOne[] arenas = Data.arenaData.arenaList;
		// Index 1 is arena one. One game played there is what enables the browse arrows.
		arenas[1].gameNumber = 1;
		arenas[1].maxofflineScore = 900;
		arenas[1].maxonlineScore = 1200;
		arenas[2].killoffline = 120;
		arenas[2].killonline = 50;
		arenas[3].killonline = 7;
		// Saves the arena data so the restart below loads it.
		Data.SaveArenaData();
		Boot.Start(keepPrefs: true);
		Assert.False(Go("Container/buttonLeft").activeSelf);
		Assert.True(Go("Container/buttonRight").activeSelf);

		Boot.Click("Container/buttonRight");
		Assert.Equal("Advanced Arena", Text("Container/title/arena_name"));
		Assert.Equal("arena_icon_2", Sprite("Container/arena_icon"));
		Assert.Equal(Singleton<AgeManager>.Instance.getArenaColor(2), Go("Container/title").GetComponent<UISprite>().color);
		Assert.True(Go("Container/lockobj").activeSelf);
		Assert.False(Go("Container/unlockobj").activeSelf);
		// Arena 2's lock progress uses the best online score of 1200, not the offline 900. The
		// number sits inside its own colour tag.
		Assert.Contains("[35BF15]1200[-][575454]/2500", Text("Container/lockobj/lock_con"));
		Assert.True(Go("Container/buttonLeft").activeSelf);

		Boot.Click("Container/buttonRight");
		Assert.StartsWith("[575454]Advanced Arena", Text("Container/lockobj/lock_con"));
		// Arena 3 sums offline and online kills from arena 2's record: 120 + 50 = 170 of 200.
		Assert.Contains("170[-][575454]/200", Text("Container/lockobj/lock_con"));
		Boot.Click("Container/buttonRight");
		Assert.Equal("Dark Arena", Text("Container/title/arena_name"));
		// Arena 4 shows arena 3's online kills, 7 of 300. It is the last arena, so the right arrow
		// hides.
		Assert.Contains("7[-][575454]/300", Text("Container/lockobj/lock_con"));
		Assert.False(Go("Container/buttonRight").activeSelf);
		// A locked arena offers no start.
		Input.value = "Bob";
		// Even with a name typed, neither start nor offline leaves the menu while a locked arena
		// is shown.
		Boot.Click("startButton");
		Boot.Click("offlineButton");
		Assert.NotNull(Boot.Find("LoginPanel(Clone)"));
		Assert.Equal(GameState.E_Game_In_Start, Singleton<TempNetData>.Instance.gameState);

		Boot.Click("Container/buttonLeft");
		Assert.Equal("Full Fire Arena", Text("Container/title/arena_name"));
		Assert.True(Go("Container/buttonRight").activeSelf);
		// The arena last shown is the one the next start opens on.
		Boot.Start(keepPrefs: true);
		Assert.Equal("Full Fire Arena", Text("Container/title/arena_name"));
		Boot.Click("Container/buttonLeft");
		Boot.Click("Container/buttonLeft");
		Assert.Equal("Novice Arena", Text("Container/title/arena_name"));
		Input.value = "Bob";
		// Back on the open arena 1 with a name, offline play closes the login panel.
		Boot.Click("offlineButton");
		Assert.Null(Boot.Find("LoginPanel(Clone)"));
	}

	[Fact]
	public void MusicAndSoundTogglesAreKeptAfterARestart()
	{
		Boot.Start();
		Boot.Click("settingButton");
		Assert.Equal("Music On", Text("SetingPanel(Clone)/music/Label"));
		Assert.Equal("Sound On", Text("SetingPanel(Clone)/sound/Label"));
		Boot.Click("SetingPanel(Clone)/music");
		Boot.Click("SetingPanel(Clone)/sound");
		Assert.Equal("Music Off", Text("SetingPanel(Clone)/music/Label"));
		Assert.Equal("Sound Off", Text("SetingPanel(Clone)/sound/Label"));
		// Turning music off mutes the background music source immediately.
		Assert.True(Boot.Find("bgmusic").GetComponent<AudioSource>().mute);

		Boot.Start(keepPrefs: true);
		Assert.True(Boot.Find("bgmusic").GetComponent<AudioSource>().mute);
		// The saved sound setting also drives the menu's own sound button, which shows off after
		// the restart.
		Assert.Equal("voice_off", Sprite("sound/soundButton"));
		Boot.Click("settingButton");
		Assert.Equal("Music Off", Text("SetingPanel(Clone)/music/Label"));
		Assert.Equal("Sound Off", Text("SetingPanel(Clone)/sound/Label"));
		// The settings panel still toggles from the loaded state, so Off becomes On.
		Boot.Click("SetingPanel(Clone)/sound");
		Assert.Equal("Sound On", Text("SetingPanel(Clone)/sound/Label"));
	}

	[Fact]
	public void SavedNameAndScoresShowAndALanguageSwitchRelabelsBothPanels()
	{
		Boot.Start();
		Data.setNickName("Bob");
		Data.setFinalScore(120);
		Data.setBestScore(300);
		// The restart is what makes the saved nickname and scores appear in the input and score
		// labels.
		Boot.Start(keepPrefs: true);
		Assert.Equal("Bob", Input.value);
		Assert.Equal("Bob", Text("inputItem/Label"));
		Assert.Equal("Score: 120", Text("currentScore"));
		Assert.Equal("Best: 300", Text("bestScore"));
		Boot.Click("settingButton");
		// Picking language5 relabels the open settings panel and the login panel behind it at
		// once.
		Boot.Click("languages/language5");
		Assert.Equal("设置", Text("SetingPanel(Clone)/title"));
		Assert.Equal("音乐开", Text("SetingPanel(Clone)/music/Label"));
		Assert.Equal("在线游戏", Text("startButton/StartLabel"));
		Assert.Equal("输入昵称", Text("inputItem/Label"));
		Assert.Equal("初级竞技场", Text("Container/title/arena_name"));
		// The score label is rebuilt in the new language and keeps the saved value.
		Assert.Equal("当前得分：120", Text("currentScore"));
		Assert.Equal("角色", Text("role/chooseSkinButton/skinLabel"));
		Boot.Click("SetingPanel(Clone)/closeButton");
		Assert.Null(Boot.Find("SetingPanel(Clone)"));

		Boot.Start(keepPrefs: true);
		Assert.Equal("最高得分：300", Text("bestScore"));
		Boot.Click("settingButton");
		// The language choice is saved: after a restart the check mark sits under language5.
		Assert.Equal("language5", Boot.Find("CheckFlag").transform.parent.name);
		// Picking language1 switches both panels back to English.
		Boot.Click("languages/language1");
		Assert.Equal("Settings", Text("SetingPanel(Clone)/title"));
		Assert.Equal("Play online", Text("startButton/StartLabel"));
	}

	[Fact]
	public void SkillCodexPagesThroughTheSkillsAndCloses()
	{
		Boot.Start();
		// Only skill 7 is marked collected, so every other codex entry shows as unknown.
		Data.setNewCollect(7);
		Boot.Click("skillButton");
		Func<string, GameObject> codex = p => Boot.Find("SkillListPanel(Clone)").transform.Find(p).gameObject;
		// Six entries fit on a page, and the page count rounds up. For example, 25 skills give (25
		// + 5) / 6 = 5 pages.
		int count = Singleton<SkillManager>.Instance.m_skillContent.Count, pages = (count + 5) / 6;
		Assert.Equal("Habilidades (1/" + pages + ")", Text("SkillListPanel(Clone)/title"));
		Assert.False(codex("left").activeSelf);
		Assert.Equal("1", Text("item1/Label_ID"));
		Assert.Equal("desconhecido", Text("item1/Label_Name"));
		Assert.Equal("wenhao", Sprite("item1/icon"));

		Boot.Click("SkillListPanel(Clone)/right");
		Assert.Equal("Habilidades (2/" + pages + ")", Text("SkillListPanel(Clone)/title"));
		Assert.True(codex("left").activeSelf);
		// Skill 7 is collected: its entry shows its name and icon.
		Assert.Equal("7", Text("item1/Label_ID"));
		Assert.Equal("Auto arrow", Text("item1/Label_Name"));
		Assert.Equal("Only one auto fire at a time", Text("item1/Label_Tips"));
		Assert.Equal("skill_7", Sprite("item1/icon"));

		// Starting from page 2, pages − 2 more clicks reach the last page.
		for (int i = 2; i < pages; i++)
			Boot.Click("SkillListPanel(Clone)/right");
		Assert.Equal("Habilidades (" + pages + "/" + pages + ")", Text("SkillListPanel(Clone)/title"));
		Assert.False(codex("right").activeSelf);
		// Slots past the last skill are hidden.
		Assert.Equal(count % 6 == 0, codex("list/item6").activeSelf);
		Boot.Click("SkillListPanel(Clone)/left");
		Assert.True(codex("right").activeSelf);
		Assert.True(codex("list/item6").activeSelf);

		Boot.Click("SkillListPanel(Clone)/close");
		Assert.Null(Boot.Find("SkillListPanel(Clone)"));
		// Closing the codex leaves the login panel in place.
		Assert.NotNull(Boot.Find("LoginPanel(Clone)"));
	}

	[Fact]
	public void SkinChoiceTakesOnlyUnlockedSkinsSavesItAndClearsTheRedDot()
	{
		Boot.Start();
		// A game over that beat 10 enemies offline unlocks skin 2 and lights the red dot.
		Singleton<ConditionManager>.Instance.offLineBeatNum = 10;
		Singleton<ConditionManager>.Instance.checkSkinIsUnlock();
		Boot.Start(keepPrefs: true);
		Assert.True(Go("role/chooseSkinButton/redot").activeSelf);
		Boot.Click("chooseSkinButton");
		// Opening the skin panel clears both the red dot and the saved new-skin flag.
		Assert.False(Go("role/chooseSkinButton/redot").activeSelf);
		Assert.False(Data.getIsNewSkinUnlock());
		Transform grid = Boot.Find("ChooseSkinPanel(Clone)").transform.Find("grid");
		Assert.Equal("Archer", Text("1/name"));
		Assert.NotNull(grid.Find("1/checkWhite"));
		// Skin 1 is the current skin, so it carries the check and has no choose button.
		Assert.False(grid.Find("1/chooseButton").gameObject.activeSelf);
		Assert.True(grid.Find("2/chooseButton").gameObject.activeSelf);
		// A locked skin has no choose button and keeps its unlock hint.
		Assert.False(grid.Find("3/chooseButton").gameObject.activeSelf);
		Assert.True(grid.Find("3/des").gameObject.activeSelf);

		// Choosing skin 2 saves it at once. The selected card turns yellow, and the old one turns
		// blue and gets its choose button back.
		Boot.Click("2/chooseButton");
		Assert.Equal(2, Data.getSkinId());
		Assert.Equal("chooseSkinPanel_yellowbg", grid.Find("2/bg").GetComponent<UISprite>().spriteName);
		Assert.Equal("chooseSkinPanel_bluebg", grid.Find("1/bg").GetComponent<UISprite>().spriteName);
		Assert.True(grid.Find("1/chooseButton").gameObject.activeSelf);
		Boot.Click("ChooseSkinPanel(Clone)/close");
		Assert.Null(Boot.Find("ChooseSkinPanel(Clone)"));

		Boot.Start(keepPrefs: true);
		// The red dot stays cleared after a restart, and skin 2 is still the checked one.
		Assert.False(Go("role/chooseSkinButton/redot").activeSelf);
		Boot.Click("chooseSkinButton");
		grid = Boot.Find("ChooseSkinPanel(Clone)").transform.Find("grid");
		Assert.NotNull(grid.Find("2/checkWhite"));
	}

	[Fact]
	public void SoundButtonFlipsItsSpriteAndTheSavedSetting()
	{
		Boot.Start();
		Assert.Equal("voice_on", Sprite("sound/soundButton"));
		Boot.Click("sound/soundButton");
		Assert.Equal("voice_off", Sprite("sound/soundButton"));
		// Each GetInt default is the opposite of the expected value, so a missing key would fail
		// the check.
		Assert.Equal(0, PlayerPrefs.GetInt("sound", 1));
		Boot.Click("sound/soundButton");
		Assert.Equal("voice_on", Sprite("sound/soundButton"));
		Assert.Equal(1, PlayerPrefs.GetInt("sound", 0));
	}

	[Fact]
	public void RateButtonOpensTheStorePage()
	{
		Boot.Start();
		TextWriter stdout = Console.Out;
		StringWriter captured = new StringWriter();
		// The click's OpenURL report goes to standard output, so output is captured around the
		// click. It is always restored in finally.
		Console.SetOut(captured);
		try { Boot.Click("rateButton"); }
		finally { Console.SetOut(stdout); }
		Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=com.renmeza.arrowio", captured.ToString());
	}

	[Fact]
	public void PauseAndResumeAreReportedAsTheEnginePassesThem()
	{
		Boot.Start();
		TextWriter stderr = Console.Error;
		StringWriter captured = new StringWriter();
		Console.SetError(captured);
		try
		{
			// The resume comes first, then the pause, in the order the engine passes them.
			EngineHost.ApplicationPause(false);
			EngineHost.ApplicationPause(true);
		}
		finally { Console.SetError(stderr); }
		string log = captured.ToString();
		// The resume report must be in the error log and come before the pause report. A missing
		// pause gives IndexOf −1 and fails too. The log is printed if the check fails.
		Assert.True(log.IndexOf("Umeng onResume") >= 0 && log.IndexOf("Umeng onResume") < log.IndexOf("Umeng onPause"), log);
	}

	[Fact]
	public void StartWithAnEmptyNicknameShowsATipAndStaysInTheMenu()
	{
		Boot.Start();
		Boot.Click("startButton");
		GameObject tip = Boot.Find("tips1(Clone)");
		// Starting with an empty name raises a tip under the UI tips panel. The menu stays in its
		// start state, and no name is saved.
		Assert.Equal("digite seu apelido", tip.GetComponent<UILabel>().text);
		Assert.Equal(Singleton<GameValues>.Instance.UITipsPanel.transform, tip.transform.parent);
		Assert.NotNull(Boot.Find("LoginPanel(Clone)"));
		Assert.Equal(GameState.E_Game_In_Start, Singleton<TempNetData>.Instance.gameState);
		Assert.Equal("", Data.getNickName());
	}
}
