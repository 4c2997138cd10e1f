using System.Collections.Generic;
using System.Linq;
using System.Text;
using LitJson;
using UnityEngine;
using Xunit;

/// <summary>The rules the menu and the matches rest on: tables, texts, unlocks and the online kill counts.</summary>
public class RulesTests
{

	static UserDataManager Data { get { return Singleton<UserDataManager>.Instance; } }
	static TempNetData Net { get { return Singleton<TempNetData>.Instance; } }

	[Fact]
	public void SkillTablesReadValuesDefaultsAndOnlyKnownIds()
	{
		Dictionary<int, SkillData> skills = LoadSkill.getSkillDictionary("CSV/skill");
		// "1,1,skill_1": every empty cell takes its column's default.
		SkillData d1 = skills[1];
		Assert.Equal(new[] { 0f, 0f, 0f, 0f, 0f, 0f }, new[] { d1.value1, d1.value2, d1.value3, d1.value4, d1.rate, d1.ModiHP });
		Assert.Equal(new[] { 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f }, new[] { d1.ModiHit, d1.ModiDefence, d1.ModiSpeed, d1.ModiDistance,
			d1.ModiArrowSpeed, d1.ModiHitInter, d1.repel, d1.arrowScale });
		Assert.Equal(1, d1.maxLevel);
		// "10,39,skill_39,,,,,,1.3,,,,0.8,,,1.5"
		SkillData s = skills[10];
		Assert.Equal((ESkillType)10, s.type);
		Assert.Equal(39, s.ContentID);
		Assert.Equal("skill_39", s.icon);
		Assert.Equal(1.3f, s.ModiHit);
		Assert.Equal(0.8f, s.ModiArrowSpeed);
		Assert.Equal(1.5f, s.repel);

		Assert.Equal(new[] { 58, 69 }, LoadSkill.getSkillMask("CSV/skillmask")[57]);
		Dictionary<int, SkillContent> content = LoadSkill.getSkillContentt("CSV/skillcontent");
		Assert.Equal("Multishot", content[1].name);
		Assert.Equal("skill_1", content[1].path);
		// The codex pages through ids 1..Count.
		Assert.Equal(Enumerable.Range(1, content.Count), content.Keys.OrderBy(k => k));
		foreach (SkillData d in skills.Values)
			Assert.True(content.ContainsKey(d.ContentID), "content of skill " + (int)d.type);
		// Every id a slot machine can offer or a skill can mask has its row.
		AgeManager age = Singleton<AgeManager>.Instance;
		for (int arena = 1; arena <= 4; arena++)
		{
			Dictionary<int, List<int>> weights = LoadSkill.getSkillWeight(age.arenaPath[arena] + "skillweight");
			Assert.NotEmpty(weights);
			foreach (int id in weights.Values.SelectMany(l => l))
				Assert.True(skills.ContainsKey(id), "arena " + arena + " offers " + id);
		}
		foreach (int id in LoadSkill.getSkillMask("CSV/skillmask").SelectMany(p => p.Value.Append(p.Key)))
			Assert.True(skills.ContainsKey(id), "mask " + id);
	}

	[Fact]
	public void ExpNameAndBeatTablesSkipTheirHeader()
	{
		Dictionary<int, float> exp = LoadSkill.getExpDictionary();
		Assert.Equal(6f, exp[1]);
		// LevelManager's top level is 25: each level below it needs its row.
		Assert.All(Enumerable.Range(1, 24), l => Assert.True(exp[l] > 0));
		List<string> names = LoadSkill.getNameList();
		Assert.Equal("Arrow", names[0]);
		List<BeatData> beat = LoadSkill.getBeatList();
		Assert.Equal(0, beat[0].score);
		Assert.Equal("1%", beat[0].ratio);
		Assert.Equal(beat.Select(b => b.score).OrderBy(x => x), beat.Select(b => b.score));
	}

	[Fact]
	public void LanguageLookupFollowsTheChosenLanguageAndKeepsUnknownIds()
	{
		Boot.Start();
		LanguageManager lang = Singleton<LanguageManager>.Instance;
		Assert.Equal(SystemLanguage.English, lang.getLanguageType());
		Assert.Equal("Settings", lang.getLanguageByTID("setting"));
		Assert.Equal("no_such_tid", lang.getLanguageByTID("no_such_tid"));
		lang.setLanguageType(SystemLanguage.ChineseSimplified);
		Assert.Equal("设置", lang.getLanguageByTID("setting"));
		Assert.Equal("no_such_tid", lang.getLanguageByTID("no_such_tid"));
		// Every text the code asks for has both languages.
		foreach (string[] row in LoadSkill.getRows("CSV/language"))
			Assert.True(row.Length == 3 && row[1].Length > 0 && row[2].Length > 0, row[0]);
	}

	/// <summary>A game over as the match ends it: the final score saved, the kill counters set, the panel opened.</summary>
	static void GameOver(int score)
	{
		Data.setFinalScore(score);
		UIManager.CreateUI(UIType.UI_GameOver);
		EngineHost.RunFrames(2);
		UIManager.PopUI();
		EngineHost.RunFrames(1);
	}

	[Fact]
	public void GameOverUnlocksSkinsAndArenasAtTheirThresholds()
	{
		Boot.Start();
		ConditionManager cond = Singleton<ConditionManager>.Instance;
		// Only the free skin: unlocked without lighting the new-skin dot.
		cond.offLineBeatNum = 9;
		GameOver(2499);
		Assert.True(Data.getIsUnlockSkinId(1));
		Assert.False(Data.getIsUnlockSkinId(2));
		Assert.False(Data.getIsNewSkinUnlock());
		Assert.False(Data.getArenaUnlock(EArenaType.eHeigh));
		Assert.Equal(1, Data.arenaData.arenaList[1].gameNumber);

		cond.offLineBeatNum = 10;
		cond.offLineAboveMeBeatNum = 3;
		GameOver(2500);
		Assert.True(Data.getIsUnlockSkinId(2));
		Assert.True(Data.getIsUnlockSkinId(3));
		Assert.False(Data.getIsUnlockSkinId(7));
		Assert.False(Data.getIsUnlockSkinId(8));
		Assert.True(Data.getIsNewSkinUnlock());
		Assert.True(Data.getArenaUnlock(EArenaType.eHeigh));
		Assert.False(Data.getArenaUnlock(EArenaType.eHot));

		// The same counts again unlock nothing new: the dot, once seen, stays off.
		Data.setIsNewSkinUnlock(false);
		GameOver(100);
		Assert.False(Data.getIsNewSkinUnlock());

		// The full-fire arena needs 200 kills in the advanced one, offline and online together.
		Data.arenaData.arenaList[2].killoffline = 150;
		Data.arenaData.arenaList[2].killonline = 49;
		GameOver(100);
		Assert.False(Data.getArenaUnlock(EArenaType.eHot));
		Data.arenaData.arenaList[2].killonline = 50;
		Data.arenaData.arenaList[3].killonline = 299;
		GameOver(100);
		Assert.True(Data.getArenaUnlock(EArenaType.eHot));
		Assert.False(Data.getArenaUnlock(EArenaType.eDark));
		Data.arenaData.arenaList[3].killoffline = 1;
		GameOver(100);
		Assert.True(Data.getArenaUnlock(EArenaType.eDark));
		// The unlocks are saved: the next start shows them.
		Boot.Start(keepPrefs: true);
		Assert.True(Data.getArenaUnlock(EArenaType.eDark));
		Assert.True(Data.getIsUnlockSkinId(2));
	}

	const string Hero = "\"1.{0}\":{{\"eid\":{0},\"hattr\":{{\"hp\":100,\"uid\":{1},\"name\":\"{2}\",\"lev\":1,\"exp\":0,\"max\":100,\"move\":0,\"etime\":0,\"fight\":{3},\"topFight\":{4},\"skinId\":1}},\"loc\":{{\"x\":500,\"y\":-300}}}}";

	/// <summary>The server's view of the room: user 7 is hero 11 with the given kill counts, user 8 is hero 12.</summary>
	static string Room(string head, int fight, int topFight)
	{
		return "{" + head + "\"entities\":{" + string.Format(Hero, 11, 7, "Bob", fight, topFight) + "," + string.Format(Hero, 12, 8, "Eve", 0, 0) + "}}";
	}

	/// <summary>An online match as the pairing reply and the socket's open set it up.</summary>
	static void OnlineMatch()
	{
		Boot.Start();
		// Online play comes after the first (offline) game.
		Data.setIsFirstGame();
		Net.userId = 7;
		Net.gameState = GameState.E_Game_Paring;
		Singleton<GameValues>.Instance.OnNet = true;
		Net.pairJsonData = JsonMapper.ToObject("{\"type\":\"12\",\"code\":0,\"data\":" + Room("\"serverArgs\":\"a\",\"room\":{\"roomId\":3,\"state\":1,"
			+ "\"aliveNumber\":2,\"level\":1,\"number\":2,\"createTime\":1,\"beginTime\":1,\"roomMap\":0},", 2, 1) + "}");
		Singleton<BattleManager>.Instance.initData();
		Singleton<BattleManager>.Instance.onCreateHeros();
		// No ranking requests: there is no server.
		Singleton<BattleNet>.Instance.cancleRankingList();
		Singleton<NetManager>.Instance.netState = NetState.E_Connent_Success;
		EngineHost.RunFrames(2);
	}

	/// <summary>One snapshot arriving on the socket, as NetManager hands it on.</summary>
	static void Receive(int fight, int topFight)
	{
		byte[] json = Encoding.UTF8.GetBytes(Room("\"code\":0,\"content\":\"\",\"time\":1000,", fight, topFight));
		byte[] bytes = new byte[] { 0x44, 0x61 }.Concat(json).ToArray();
		Net.netData = new NetData { _isSuccess = true, _byte = bytes, _byteLen = bytes.Length };
		Singleton<BattleManager>.Instance.onEnemysMove();
	}

	[Fact]
	public void OnlineKillsAreAddedOnceEach()
	{
		OnlineMatch();
		Assert.Equal(11, Net.entityId);
		Receive(2, 1);
		Receive(3, 1);
		Receive(3, 1);
		Receive(5, 2);
		Receive(5, 2);
		UserArenaOne arena = Data.arenaData.arenaList[1];
		Assert.Equal(3, arena.killonline);
		Assert.Equal(1, arena.killonlineover);
		Assert.Equal(5, Net.fightNum);
		Assert.Equal(2, Net.topFightNum);
		Boot.Start(keepPrefs: true);
		Assert.Equal(3, Data.arenaData.arenaList[1].killonline);
	}

	[Fact]
	public void ASpikeWhoseOwnerIsGoneStillHurtsTheLocalPlayer()
	{
		OnlineMatch();
		// Nothing is sent, so what the hit records stays to be read.
		Singleton<NetManager>.Instance.netState = NetState.E_Connent_None;
		Vector3 me = Singleton<GameValues>.Instance.player.transform.position;
		Spike spike = new Spike { entityId = 30, topEntityId = 99, x = me.x, y = me.z, type = (int)ESkillType.Change_Radial, hit = 10 };
		// With no pooled spike nothing shows.
		Singleton<ArrowManager>.Instance.updateSpike(new List<Spike> { spike });
		Singleton<PoolManager>.Instance.removePoolObjectByType(ESkillType.Change_Radial, Object.Instantiate(Resources.Load("prefab/arrow/arrow_dici")) as GameObject);
		spike.entityId = 31;
		Singleton<ArrowManager>.Instance.updateSpike(new List<Spike> { spike });
		// A hero can be hurt by a spike once per 0.3 s.
		EngineHost.RunFrames(20);
		Assert.True(Net.myHurt < 0);
	}

	[Fact]
	public void PetsSyncOnlyTheShotsTheyFireAndComeBackWithANewHero()
	{
		OnlineMatch();
		BabyManager babies = Singleton<BabyManager>.Instance;
		// Bob (hero 11) is this client's hero: his pet's shot time goes up only for a shot it fired.
		string id = Utils.getBabyId(1, 11);
		babies.checkBaby(1, (int)ESkillType.Pet_DirectionSameBaby, 11, 0, 0);
		BabyBase pet = babies.m_MyBabyList[id];
		EngineHost.RunFrames(60);
		pet.OnShoot();
		EngineHost.RunFrames(1);
		long shot = (long)pet.getJsonData()["time"];
		System.Threading.Thread.Sleep(5);
		pet.OnShoot();
		EngineHost.RunFrames(1);
		Assert.Equal(shot, (long)pet.getJsonData()["time"]);
		// The pet goes with its hero and comes back with the next one.
		Singleton<GameValues>.Instance.createPlayerFromNet(Vector3.zero, "Bob", 1);
		EngineHost.RunFrames(2);
		babies.checkBaby(1, (int)ESkillType.Pet_DirectionSameBaby, 11, 0, 0);
		Assert.True(babies.m_MyBabyList[id] && babies.m_MyBabyList[id] != pet);
		// Eve's (hero 12) boomerang pet throws the way her client sent: 90 degrees is +z, 4 units out.
		string boomerang = Utils.getBabyId(2, 12);
		babies.checkBaby(2, (int)ESkillType.Pet_BoomerangBaby, 12, 0, 0);
		EngineHost.RunFrames(1);
		babies.updateBaby(boomerang, 0, 0, 0, 0, 5, 90);
		TweenPosition toss = babies.m_BabyBaseList[boomerang].GetComponent<TweenPosition>();
		Vector3 way = toss.to - toss.from;
		Assert.Equal((0f, 0f, 4f), ((float)System.Math.Round(way.x, 3), way.y, (float)System.Math.Round(way.z, 3)));
	}

	[Fact]
	public void ClearingForTheNextMatchResetsMatchStateButKeepsTheKillCounts()
	{
		OnlineMatch();
		Receive(4, 2);
		Net.moveX = 1; Net.moveY = 1; Net.skillTime = 5; Net.learnSkillId = 3; Net.myHurt = 2; Net.enemyHurt = 2;
		Net.enemyId = 12; Net.eatObjId = 4; Net.eatObjType = 1; Net.eatObjX = 1; Net.eatObjY = 1; Net.score = 50;
		Net.isSendCheckProcess = true;
		Assert.True(Net.myHero != null && Net.roomId == 3 && Net.isInitFood);
		// The start button clears the last match before the next one.
		Singleton<GameValues>.Instance.clear();
		Assert.Equal(new long[] { 0, 0, 0, 0, -1, -1 }, new long[] { Net.roomId, Net.entityId, Net.enterRoomTime, Net.score, Net.fightStartNum, Net.topFightStartNum });
		Assert.All(new object[] { Net.pairJsonData, Net.herosList, Net.myHero, Net.netData, Net.serverArgs }, Assert.Null);
		Assert.False(Net.isInitFood || Net.isSendCheckProcess);
		Assert.Equal(new float[] { 0, 0, 0, 0, 0, 0, 0 }, new[] { Net.moveX, Net.moveY, Net.myHurt, Net.enemyHurt, Net.eatObjX, Net.eatObjY, Net.skillTime });
		Assert.Equal(new long[] { 0, 0, 0, 0 }, new long[] { Net.learnSkillId, Net.enemyId, Net.eatObjId, Net.eatObjType });
		// The game-over panel reads the last match's counts after this.
		Assert.Equal(4, Net.fightNum);
		Assert.Equal(2, Net.topFightNum);
		Assert.Equal(7, Net.userId);
	}
}
