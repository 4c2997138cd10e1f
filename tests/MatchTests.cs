using System.Linq;
using UnityEngine;
using Xunit;
using static MatchBoot;

public class MatchTests : System.IDisposable
{
	public void Dispose() { Clean(); }

	[Fact]
	public void FirstGameTutorialEndsInAMatch()
	{
		Offline(firstGame: true);
		Assert.True(Game.GuideUI.activeSelf);
		Assert.False(Game.GameUI.activeSelf);
		Assert.False(Game.arrowJoy.activeSelf);
		Assert.Equal(Game.GuideUI.transform, Player.transform.parent);
		// Step 1: walk right onto the orb 6 units away.
		Push(Game.moveJoy, 1, 0, 80);
		Assert.Null(Boot.Find("guide1(Clone)"));
		Assert.True(Boot.Find("label1(Clone)").transform.Find("gou").gameObject.activeSelf);
		EngineHost.RunFrames(45);
		// Step 2: the stick swaps and a dummy with 25/75 HP stands to the right.
		Assert.False(Game.moveJoy.activeSelf);
		Assert.True(Game.arrowJoy.activeSelf);
		GameObject dummy = Singleton<AIManager>.Instance.m_AIList.Last();
		Assert.Equal(Game.GuideUI.transform, dummy.transform.parent);
		Assert.Equal(25f, Of<HPController>(dummy).HP);
		Push(Game.arrowJoy, 1, 0, 5);
		EngineHost.RunFrames(40);
		Assert.True(Of<PlayerEvent>(dummy).getIsDead());
		Assert.True(Boot.Find("label2(Clone)").transform.Find("gou").gameObject.activeSelf);
		EngineHost.RunFrames(80);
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
		Assert.Equal(8, bots.Select(b => b.name).Distinct().Count(n => n.Length > 0));
		Assert.All(bots, b => Assert.Equal(b.name, b.transform.Find("name").GetComponent<TextMesh>().text));
		var levels = bots.Select(b => Of<SkillController>(b).level).ToList();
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
		Assert.InRange(moved.z, 3f, 6f);
		Assert.InRange(Mathf.Abs(moved.x), 0f, 0.01f);
		Push(Game.moveJoy, 0, 1, 700);
		Assert.InRange(Player.transform.position.z, 25f, 30f);
	}
}
