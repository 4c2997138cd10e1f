/*
 * Plays offline matches end to end through MatchBoot's helpers. Each test boots the start menu
 * with Offline or Playing, then drives the joysticks or moves orbs and bots directly. It advances
 * the engine a fixed number of frames and checks scene objects and singleton managers. The frame
 * counts are timing assumptions: the waits after Push, Die and Choose must cover the flights,
 * fades and panel openings before the asserts read any state. The last three tests cover the
 * damage floor, the HP cap and the arena multiplier on the score.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static MatchBoot;

public class MatchTests
{
	[Fact]
	public void FirstGameTutorialEndsInAMatch()
	{
		// Over this seed a bot's shot ended the tutorial when the bots stood outside GameUI.
		Offline(firstGame: true, seed: 16);
		// During the tutorial, GuideUI rather than GameUI holds the player, and the aim stick
		// stays hidden until the first step is done.
		Assert.True(Game.GuideUI.activeSelf);
		Assert.False(Game.GameUI.activeSelf);
		Assert.False(Game.arrowJoy.activeSelf);
		Assert.Equal(Game.GuideUI.transform, Player.transform.parent);
		// Step 1: walk right onto the orb 6 units away.
		Push(Game.moveJoy, 1, 0, 80);
		// Reaching the orb removes the first guide marker and shows the gou child of the first
		// step's label.
		Assert.Null(Boot.Find("guide1(Clone)"));
		Assert.True(Boot.Find("label1(Clone)").transform.Find("gou").gameObject.activeSelf);
		// These frames let the tutorial set up its second step before the stick swap is checked.
		EngineHost.RunFrames(45);
		// Step 2: the stick swaps and a dummy with 25/75 HP stands to the right.
		Assert.False(Game.moveJoy.activeSelf);
		Assert.True(Game.arrowJoy.activeSelf);
		// The dummy is the last bot added, parented under GuideUI and starting at 25 HP, so a
		// single arrow is expected to kill it.
		GameObject dummy = Singleton<AIManager>.Instance.m_AIList.Last();
		Assert.Equal(Game.GuideUI.transform, dummy.transform.parent);
		Assert.Equal(25f, Of<HPController>(dummy).HP);
		// No shot, no end.
		EngineHost.RunFrames(500);
		Assert.True(Game.GuideUI.activeSelf);
		// A short push right followed by the release fires at the dummy; the 40 frames cover the
		// arrow's flight.
		Push(Game.arrowJoy, 1, 0, 5);
		EngineHost.RunFrames(40);
		Assert.True(Of<PlayerEvent>(dummy).getIsDead());
		Assert.True(Boot.Find("label2(Clone)").transform.Find("gou").gameObject.activeSelf);
		EngineHost.RunFrames(80);
		// One match: its player stays.
		GameObject player = Player;
		EngineHost.RunFrames(150);
		Assert.Equal(player, Player);
		// The end: the guide is gone, the flag saved and a match running with its own player and 8 bots.
		Assert.False(Singleton<UserDataManager>.Instance.getIsFirstGame());
		Assert.False(Game.GuideUI.activeSelf);
		Assert.True(Game.GameUI.activeSelf);
		Assert.Equal(Game.GameUI.transform, Player.transform.parent);
		Assert.Equal("Bob", Player.name);
		Assert.Equal(8, Singleton<AIManager>.Instance.m_AIList.Count);
		Assert.True(Singleton<TempNetData>.Instance.isInGame);
	}

	[Fact]
	public void OfflineMatchSpawnsEightNamedBotsOfThreeTiers()
	{
		Offline();
		EngineHost.RunFrames(15);
		var bots = Singleton<AIManager>.Instance.m_AIList;
		Assert.Equal(8, bots.Count);
		// Distinct names with a non-empty length, counted to 8, mean every bot has its own name.
		Assert.Equal(8, bots.Select(b => b.name).Distinct().Count(n => n.Length > 0));
		Assert.All(bots, b => Assert.Equal(b.name, b.transform.Find("name").GetComponent<TextMesh>().text));
		var levels = bots.Select(b => Of<SkillController>(b).level).ToList();
		// The three counts add up to 8, so every bot falls into exactly one tier: one at level
		// 5–6, two at 2–3 and five at 1.
		Assert.Equal(1, levels.Count(l => l >= 5 && l <= 6));
		Assert.Equal(2, levels.Count(l => l >= 2 && l <= 3));
		Assert.Equal(5, levels.Count(l => l == 1));
	}

	[Fact]
	public void MoveStickMovesThePlayerAndTheMapEdgeStopsIt()
	{
		Playing();
		Vector3 start = Player.transform.position;
		Push(Game.moveJoy, 0, 1, 50);
		Vector3 moved = Player.transform.position - start;
		// Fifty frames of full up-stick move the player between 3 and 6 units along +z with no
		// sideways drift.
		Assert.InRange(moved.z, 3f, 6f);
		Assert.InRange(Mathf.Abs(moved.x), 0f, 0.01f);
		Player.transform.position = new Vector3(0, 1, 27);
		Push(Game.moveJoy, 0, 1, 100);
		// Starting at z = 27, a 100-frame push would go far past the edge, so ending in 29.5..30
		// shows the edge stops the player.
		Assert.InRange(Player.transform.position.z, 29.5f, 30f);
		// Disabled and enabled again, as on a respawn, the player still follows the stick.
		Player.SetActive(false);
		EngineHost.RunFrames(1);
		Player.SetActive(true);
		// Pushing down for 20 frames from about z = 30 should land between 27 and 29, which shows
		// the stick still drives the player.
		Push(Game.moveJoy, 0, -1, 20);
		Assert.InRange(Player.transform.position.z, 27f, 29f);
	}

	[Fact]
	public void AimStickTurnsThePlayerAndItsReleaseShoots()
	{
		Playing();
		Transform body = Player.transform.Find("pp");
		Stick(Game.arrowJoy).Press(new Vector2(1, 0));
		EngineHost.RunFrames(3);
		float right = body.eulerAngles.y;
		Stick(Game.arrowJoy).Press(new Vector2(0, 1));
		EngineHost.RunFrames(3);
		Assert.Empty(ArrowsOf(Player));
		// The heading difference is wrapped into −180..180 before taking its absolute value. For
		// example, right = 90 and up = 0 gives (0 − 90 + 540) % 360 − 180 = −90, so the result is
		// 90.
		Assert.Equal(90f, Mathf.Abs((body.eulerAngles.y - right + 540f) % 360f - 180f), 1f);
		Stick(Game.arrowJoy).Release();
		EngineHost.RunFrames(5);
		// No arrow exists while the stick is held, and exactly one exists after the release.
		ArrowController arrow = Assert.Single(ArrowsOf(Player));
		Vector3 d = arrow.transform.position - Player.transform.position;
		Assert.InRange(d.z, 1f, 6f);
		Assert.InRange(Mathf.Abs(d.x), 0f, 0.5f);
		// Disabled and enabled again, as on a respawn, the player still aims and shoots.
		EngineHost.RunFrames(60);
		Player.SetActive(false);
		EngineHost.RunFrames(1);
		Player.SetActive(true);
		Push(Game.arrowJoy, 1, 0, 3);
		EngineHost.RunFrames(5);
		// After re-enabling, a right push must still produce an arrow more than 1 unit to the
		// player's +x.
		Assert.Contains(ArrowsOf(Player), a => a.transform.position.x - Player.transform.position.x > 1f);
	}

	[Fact]
	public void ArrowsCostBotsHpAndAKillGivesExperience()
	{
		Playing();
		GameObject bot = Target(0, 3);
		HPController hp = Of<HPController>(bot);
		PlayerEvent me = Of<PlayerEvent>(Player), it = Of<PlayerEvent>(bot);
		// The expected damage is (hit − defence) × hitted; for example, hit 10, defence 2 and
		// hitted 1 costs 8 HP.
		float before = hp.HP, damage = (me.hit - it.defence) * it.hitted;
		Push(Game.arrowJoy, 0, 1, 3);
		EngineHost.RunFrames(10);
		Assert.Equal(before - damage, hp.HP, 3);
		// At 1 HP the next arrow kills.
		hp.setHP(1);
		EngineHost.RunFrames(30);
		int level = Of<SkillController>(bot).level, score = Singleton<LevelManager>.Instance.totalCount;
		Push(Game.arrowJoy, 0, 1, 3);
		EngineHost.RunFrames(10);
		Assert.True(Of<PlayerEvent>(bot).getIsDead());
		// A kill adds 100 points per level of the victim, so a level-2 bot adds 200.
		Assert.Equal(score + 100 * level, Singleton<LevelManager>.Instance.totalCount);
		Assert.Equal(1, Singleton<ConditionManager>.Instance.offLineBeatNum);
		Assert.Equal(1, Singleton<UserDataManager>.Instance.arenaData.arenaList[1].killoffline);
		// The body fades and a fresh bot of the same tier takes its place.
		EngineHost.RunFrames(100);
		// Unity's bool conversion is false once the bot's object is destroyed.
		Assert.False(bot);
		Assert.Equal(8, Singleton<AIManager>.Instance.m_AIList.Count);
	}

	[Fact]
	public void EatingOrbsGivesExperienceAndHp()
	{
		Playing();
		GameObject exp = Game.ExpObjects.transform.GetChild(0).gameObject, heal = Game.HPObjects.transform.GetChild(0).gameObject;
		int score = Singleton<LevelManager>.Instance.totalCount;
		exp.transform.position = Player.transform.position;
		EngineHost.RunFrames(1);
		Assert.Equal(score + 10, Singleton<LevelManager>.Instance.totalCount);
		// An eaten orb is moved away from the player rather than left in place.
		Assert.True(Vector3.Distance(exp.transform.position, Player.transform.position) > 0.5f);
		HPController hp = Of<HPController>(Player);
		hp.setHP(50);
		heal.transform.position = Player.transform.position;
		EngineHost.RunFrames(1);
		// An HP orb adds 20: 50 becomes 70.
		Assert.Equal(70f, hp.HP);
	}

	[Fact]
	public void BotsMoveShootAndEat()
	{
		Playing();
		var bots = Singleton<AIManager>.Instance.m_AIList.ToList();
		var start = bots.Select(b => b.transform.position).ToList();
		GameObject eater = bots[0];
		int count = Of<SkillController>(eater).totalCount;
		Game.ExpObjects.transform.GetChild(0).position = eater.transform.position;
		EngineHost.RunFrames(1);
		Assert.Equal(count + 10, Of<SkillController>(eater).totalCount);
		// Two bots side by side find each other and shoot.
		bots[2].transform.position = bots[1].transform.position + new Vector3(3, 0, 0);
		bool shot = false;
		// The for-increment runs one engine frame per pass. The b && check skips bots that have
		// been destroyed.
		for (int f = 0; f < 150; f++, EngineHost.Frame())
			shot |= bots.Skip(1).Take(2).Any(b => b && ArrowsOf(b).Length > 0);
		Assert.True(shot);
		// The index i pairs each bot with its start position from the copy taken before the frames
		// ran; at least 6 of the 8 must have moved.
		Assert.True(bots.Where((b, i) => b && Vector3.Distance(b.transform.position, start[i]) > 0.5f).Count() >= 6);
	}

	[Fact]
	public void LeaderboardShowsTopFiveAndOwnRowAndIsRefreshed()
	{
		Playing();
		EngineHost.RunFrames(60);
		var scores = Enumerable.Range(1, 5).Select(i => int.Parse(Row(i)[2])).ToList();
		Assert.Equal(scores.OrderByDescending(x => x), scores);
		// Row 6 is the local player's own row, outside the top five.
		Assert.Equal(new[] { "Bob", "0" }, Row(6).Skip(1));
		// Two orbs at 10 points each give the 20 checked below.
		Eat(2);
		GameObject bot = Singleton<AIManager>.Instance.m_AIList[3];
		Of<SkillController>(bot).totalCount = 99999;
		EngineHost.RunFrames(60);
		// After the next refresh, the bot with the raised score takes rank 1.
		Assert.Equal(new[] { "#1", bot.name, "99999" }, Row(1));
		Assert.Equal("20", Row(6)[2]);
	}

	[Fact]
	public void DeathShowsGameOverSavesScoresAndUnlocksShownOnTheStartMenu()
	{
		Playing();
		// Experience of 250 appears as a score of 2500, and with 10 offline beats this reaches the
		// thresholds for the skin and arena unlocks checked below.
		Singleton<LevelManager>.Instance.addExp(250);
		Singleton<ConditionManager>.Instance.offLineBeatNum = 10;
		Die();
		Assert.False(Game.GameUI.activeSelf);
		Assert.Equal("2500", Text("score"));
		// Both multipliers show X1, so the final score equals the base score.
		Assert.Equal("X1", Text("online"));
		Assert.Equal("X1", Text("arena"));
		Assert.Equal("2500", Text("finalscore"));
		Assert.Contains("50%", Text("tips"));
		UserDataManager user = Singleton<UserDataManager>.Instance;
		Assert.Equal(2500, user.getBestScore());
		Assert.Equal(2500, user.getAIBestScore());
		Assert.Equal(2500, user.arenaData.arenaList[1].maxofflineScore);
		Assert.True(user.getArenaUnlock(EArenaType.eHeigh));
		Assert.True(user.getIsUnlockSkinId(2));
		Boot.Click("home");
		Assert.Null(Boot.Find("GameOverPanel(Clone)"));
		Assert.Contains("2500", Text("bestScore"));
		// Back on the start menu, the saved best score shows and the skin button's redot marks the
		// new skin.
		Assert.True(Boot.Find("chooseSkinButton").transform.Find("redot").gameObject.activeSelf);
		Boot.Click("buttonRight");
		Assert.NotNull(Boot.Find("unlockobj"));
		Assert.Null(Boot.Find("lockobj"));
	}

	[Fact]
	public void AgainStartsANewMatch()
	{
		Playing();
		Eat(3);
		GameObject old = Player;
		Die();
		UICamera.Notify(Boot.Find("again"), "OnClick", null);
		// The score and the level label reset at once, before any frame runs; the 15 frames that
		// follow rebuild the match.
		Assert.Equal(0, Singleton<LevelManager>.Instance.totalCount);
		Assert.Equal("LV 1", Text("LabelLevel"));
		EngineHost.RunFrames(15);
		Assert.Null(Boot.Find("GameOverPanel(Clone)"));
		Assert.True(Game.GameUI.activeSelf);
		Assert.True(Player && Player != old);
		Assert.False(Of<PlayerEvent>(Player).getIsDead());
		// Only bots that still exist are counted.
		Assert.Equal(8, Singleton<AIManager>.Instance.m_AIList.Count(b => b));
	}

	// The rules under these jobs.

	[Fact]
	public void DamageIsAtLeastOneBeforeTheTargetsHitMultiplier()
	{
		Playing();
		GameObject bot = Target(0, 3);
		PlayerEvent it = Of<PlayerEvent>(bot);
		// Defence exceeds hit by 10, so hit − defence is −10. The HP loss of 2 shows a floor of 1
		// that is then multiplied by hitted = 2.
		it.defence = Of<PlayerEvent>(Player).hit + 10;
		it.hitted = 2;
		float before = Of<HPController>(bot).HP;
		Push(Game.arrowJoy, 0, 1, 3);
		EngineHost.RunFrames(10);
		Assert.Equal(before - 2, Of<HPController>(bot).HP, 3);
	}

	[Fact]
	public void EatingHpStopsAtTheMaximum()
	{
		Playing();
		HPController hp = Of<HPController>(Player);
		// At 5 below the maximum, a 20-point HP orb would overshoot, so HP must stop at MaxHP.
		hp.setHP(hp.MaxHP - 5);
		Eat(1, Game.HPObjects.transform);
		Assert.Equal(hp.MaxHP, hp.HP);
	}

	[Fact]
	public void GameOverMultipliesTheScoreByTheArenaAndShowsTheBase()
	{
		Playing();
		// Arena 1's multiplier is set to 3; two orbs give a base of 20, so the final score is 60.
		Singleton<AgeManager>.Instance.arenaTimes[1] = 3;
		Eat(2);
		Die();
		Assert.Equal(60, Singleton<UserDataManager>.Instance.getFinalScore());
		Assert.Equal("20", Text("score"));
		Assert.Equal("X3", Text("arena"));
		Assert.Equal("60", Text("finalscore"));
	}
}
