/*
 * Drives a running match through the statically imported MatchBoot helpers and checks how
 * experience, levelling and skills change the player. Each test starts a match, sometimes with one
 * skill already learned by its numeric id. It then feeds joystick input with Push and advances the
 * engine with EngineHost.RunFrames. Finally it reads the outcome from the singleton level and
 * skill managers and from components on the player. The stat theory reads its stat by name through
 * Stat, so one test body covers three skills.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static MatchBoot;

/// <summary>Levelling up, the slot machine's offer and what each kind of chosen skill does to the player.</summary>
public class SkillTests
{
	/// <summary>
	/// Shorthands for the two singletons most tests read. Both are resolved on each access.
	/// </summary>
	static SkillManager Skills { get { return Singleton<SkillManager>.Instance; } }
	static LevelManager Levels { get { return Singleton<LevelManager>.Instance; } }

	[Fact]
	public void LevelUpFillsTheBarSpinsThreeSkillsAndTheChoiceIsLearnedAndCollected()
	{
		Playing();
		// Three from Eat fill half of level 1's bar, which implies level 1 needs 6. The bar only
		// reaches 0.5 after the 150 frames, so the frames are needed before the first value check.
		Eat(3);
		EngineHost.RunFrames(150);
		Assert.Equal(0.5f, Levels.ExpBar.value, 3);
		Assert.Equal("LV 1", Levels.LabelLevel.text);
		Eat(3);
		Assert.Equal("LV 2", Levels.LabelLevel.text);
		Assert.True(Skills.SkillObject.activeSelf);
		// The skill panel opens right away, but no choice is accepted until the 110-frame spin
		// below has run.
		Assert.False(Game.canChooseSkill);
		EngineHost.RunFrames(110);
		Assert.True(Game.canChooseSkill);
		// The offer must be three distinct ids, each a known skill, and none already learned by
		// the player.
		int[] offer = Offered();
		Assert.Equal(3, offer.Distinct().Count());
		Assert.All(offer, id => Assert.True(Skills.m_SkillList.ContainsKey(id)));
		Assert.DoesNotContain(offer, id => Of<SkillController>(Player).m_learnSkillList.Contains((ESkillType)id));
		// The button "skill2" picks the second slot, which is offer[1]. Picking both learns the
		// skill and marks its content as collected.
		Boot.Click("skill2");
		Assert.False(Skills.SkillObject.activeSelf);
		Assert.Contains((ESkillType)offer[1], Of<SkillController>(Player).m_learnSkillList);
		Assert.True(Singleton<UserDataManager>.Instance.getIsCollect(Skills.m_SkillList[offer[1]].ContentID));
		// A bot's skill is not the player's.
		string mine = Skills.m_mySkill.ToJson();
		SkillController bot = Of<SkillController>(Singleton<AIManager>.Instance.m_AIList[0]);
		bot.switchSkillType(bot.random());
		Assert.Equal(mine, Skills.m_mySkill.ToJson());
	}

	[Theory]
	[InlineData(ESkillType.Ability_AddHit1, "hit", 5f)]
	[InlineData(ESkillType.Ability_AddDefence1, "defence", 3f)]
	[InlineData(ESkillType.Ability_AddMaxHp1, "MaxHP", 25f)]
	public void StatSkillsRaiseTheirStat(ESkillType skill, string stat, float by)
	{
		Offline();
		// Waits the same 110 frames as the level-up spin before Choose is called.
		EngineHost.RunFrames(110);
		float before = Stat(stat);
		// Slot 0 is filled with the skill under test, and the stat must rise by exactly the amount
		// given in the InlineData.
		Choose(0, (int)skill);
		Assert.Equal(before + by, Stat(stat), 3);
	}

	static float Stat(string name)
	{
		// MaxHP lives on HPController. Any other name is read by reflection as a public field of
		// PlayerEvent. The field must box to a float, or the cast throws.
		return name == "MaxHP" ? Of<HPController>(Player).MaxHP : (float)typeof(PlayerEvent).GetField(name).GetValue(Of<PlayerEvent>(Player));
	}

	[Fact]
	public void ArrowCountSkillAddsAnArrowToEachShot()
	{
		Playing((int)ESkillType.Arrow_Forward);
		Push(Game.arrowJoy, 0, 1, 3);
		EngineHost.RunFrames(3);
		// One learned Arrow_Forward turns a single shot into two arrows.
		Assert.Equal(2, ArrowsOf(Player).Length);
	}

	[Fact]
	public void ArrowTypeSkillChangesWhatIsShot()
	{
		Playing((int)ESkillType.Change_Sniper);
		Push(Game.arrowJoy, 0, 1, 3);
		EngineHost.RunFrames(3);
		Assert.Equal(ESkillType.Change_Sniper, Assert.Single(ArrowsOf(Player)).arrowType);
		// Another change takes its place; drawn again, the first one is back.
		Skills.showSkill();
		Choose(0, (int)ESkillType.Change_Track);
		Skills.showSkill();
		Choose(0, (int)ESkillType.Change_Sniper);
		Push(Game.arrowJoy, 0, 1, 3);
		EngineHost.RunFrames(3);
		Assert.Equal(ESkillType.Change_Sniper, ArrowsOf(Player).Last().arrowType);
	}

	[Fact]
	public void SickleSwingsOncePerCooldown()
	{
		Playing((int)ESkillType.Melee_Sickle);
		// Two pushes with no frames between them fall inside one cooldown, so only one child named
		// "bigsickle" may exist.
		Push(Game.arrowJoy, 0, 1, 2);
		Push(Game.arrowJoy, 0, 1, 2);
		Assert.Single(Player.GetComponentsInChildren<ArrowController>(), a => a.name == "bigsickle");
	}

	[Fact]
	public void ScaleModesKeepTheShotsScaleBonus()
	{
		Playing((int)ESkillType.Scale_Small2Big);
		Push(Game.arrowJoy, 0, 1, 3);
		EngineHost.RunFrames(3);
		float plain = Assert.Single(ArrowsOf(Player)).transform.localScale.x;
		EngineHost.RunFrames(100);
		// The 100 frames let the first shot pass before the bonus is set. With arrowScale 2, the
		// new shot must be twice as large as the plain one, so the scale mode multiplies on top of
		// the bonus.
		Of<PlayerEvent>(Player).arrowScale = 2;
		Push(Game.arrowJoy, 0, 1, 3);
		EngineHost.RunFrames(3);
		Assert.Equal(2 * plain, Assert.Single(ArrowsOf(Player)).transform.localScale.x, 3);
	}

	[Fact]
	public void TrackingArrowsLockOnAcrossTheZeroHeading()
	{
		Playing((int)ESkillType.Change_Track);
		// The bot stands 5 degrees right of straight ahead (+z), the shot leaves 5 degrees left of it.
		float a = 5 * Mathf.Deg2Rad;
		// The bot stands 6 units out at a heading of 5 degrees. The push aims at 355 degrees, 10
		// degrees away across the 0/360 wrap.
		Target(6 * Mathf.Sin(a), 6 * Mathf.Cos(a));
		Push(Game.arrowJoy, -Mathf.Sin(a), Mathf.Cos(a), 3);
		EngineHost.RunFrames(8);
		float heading = Assert.Single(ArrowsOf(Player)).transform.eulerAngles.y;
		// DeltaAngle from 355 within 2 to 20 means the heading has moved to somewhere between 357
		// and 15 degrees. This can only happen if the turn went across 0 toward the bot rather
		// than the long way round.
		Assert.InRange(Mathf.DeltaAngle(355f, heading), 2f, 20f);
	}

	[Fact]
	public void SkateKeepsGlidingTheWayThePlayerMoved()
	{
		Playing((int)ESkillType.Special_Skate);
		// Starts the player off the origin, so the glide is measured from a known point.
		Player.transform.position = new Vector3(20, 1, 0);
		Push(Game.moveJoy, 0, 1, 10);
		Vector3 released = Player.transform.position;
		EngineHost.RunFrames(10);
		Vector3 glide = Player.transform.position - released;
		// After the 10 frames of input end, the player must keep drifting at least 0.5 along +z.
		// Sideways drift must stay within 0.01.
		Assert.True(glide.z > 0.5f);
		Assert.InRange(Mathf.Abs(glide.x), 0f, 0.01f);
	}

	[Fact]
	public void PetFollowsThePlayerAndShootsWithIt()
	{
		Playing((int)ESkillType.Pet_DirectionSameBaby);
		BabyDirectionSame pet = Assert.Single(Game.BabyObjects.GetComponentsInChildren<BabyDirectionSame>());
		Push(Game.moveJoy, 1, 0, 60);
		EngineHost.RunFrames(60);
		// After 60 frames of moving along +x, plus 60 more, the pet must be within 2 units of the
		// player.
		Assert.InRange(Vector3.Distance(pet.transform.position, Player.transform.position), 0f, 2f);
		Push(Game.arrowJoy, 0, 1, 3);
		EngineHost.RunFrames(3);
		// The pet's shot is counted among the player's arrows and is named "baby".
		Assert.Single(ArrowsOf(Player), a => a.name == "baby");
	}

	[Fact]
	public void ShieldSkillGivesAShieldCirclingThePlayer()
	{
		Playing((int)ESkillType.Get_Shield);
		Transform ring = Player.transform.Find("rotateDun");
		Transform shield = ring.GetChild(0);
		Vector3 at = shield.position - Player.transform.position;
		EngineHost.RunFrames(25);
		Vector3 now = shield.position - Player.transform.position;
		// One unit out at arrow height, turning 120 degrees a second.
		Assert.Equal(1f, now.magnitude, 2);
		Assert.Equal(0f, now.y, 2);
		// The angle is measured in the x/z plane only. The expected 60 degrees over 25 frames at
		// 120 degrees a second means 0.5 s, which implies each frame advances 0.02 s. The
		// tolerance is 1 degree.
		Assert.Equal(60f, Mathf.Acos((at.x * now.x + at.z * now.z) / (at.magnitude * now.magnitude)) * 180f / Mathf.PI, 1f);
	}

	[Fact]
	public void ExperienceCarriesOverIntoTheNextLevelsUpToMax()
	{
		Playing();
		// Level 1 needs 6 and level 2 needs 8: 15 leaves 1 of level 3's 10.
		Levels.addExp(15);
		Assert.Equal(3, Levels.getLevel());
		Assert.Equal("LV 3", Levels.LabelLevel.text);
		Assert.Equal(150, Levels.totalCount);
		EngineHost.RunFrames(100);
		Assert.Equal(0.1f, Levels.ExpBar.value, 3);
		// A huge gain stops at level 25, labelled MAX with a full bar, and does not wrap.
		Levels.addExp(10000);
		Assert.Equal(25, Levels.getLevel());
		Assert.Equal("MAX", Levels.LabelLevel.text);
		Assert.Equal(1f, Levels.ExpBar.value);
		// The player's own record, which the leaderboard shows, follows to the top and past it.
		SkillController me = Of<SkillController>(Player);
		// The player's SkillController holds its own copy of level and totalCount. Both must match
		// the manager at the cap, and totalCount must keep tracking after one more point.
		Assert.Equal((25, Levels.totalCount), (me.level, me.totalCount));
		Levels.addExp(1);
		Assert.Equal(Levels.totalCount, me.totalCount);
	}
}
