using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>Drives an offline match through the start menu, the joysticks and the skill slot machine.</summary>
static class MatchBoot
{
	public static GameValues Game { get { return Singleton<GameValues>.Instance; } }
	public static GameObject Player { get { return Game.player; } }

	/// <summary>The start menu, a nickname typed, "offline" clicked; past the tutorial unless firstGame.</summary>
	public static void Offline(bool firstGame = false, int seed = 1)
	{
		Boot.Start(seed: seed);
		if (!firstGame)
			Singleton<UserDataManager>.Instance.setIsFirstGame();
		Boot.Find("inputItem").GetComponent<UIInput>().value = "Bob";
		Boot.Click("offlineButton");
	}

	/// <summary>An offline match after the first skill is chosen (by default one that leaves the shots plain), so both sticks are on.</summary>
	public static void Playing(int skill = (int)ESkillType.Ability_AddDistance1)
	{
		Offline();
		Choose(0, skill);
	}

	/// <summary>Waits for the slot machine to stop, puts the given skill on tile i (0..2) as its reel would, and clicks it.</summary>
	public static void Choose(int i, int skill)
	{
		EngineHost.RunFrames(110);
		Singleton<SkillManager>.Instance.addSkill(i, skill);
		Boot.Click("skill" + (i + 1));
	}

	/// <summary>A bot standing still (its AI off) at the given offset from the player, with no shield to stop arrows.</summary>
	public static GameObject Target(float dx, float dz)
	{
		GameObject bot = Singleton<AIManager>.Instance.m_AIList.First(b => !Of<PlayerEvent>(b).contains(ESkillType.Get_Shield) && !Of<PlayerEvent>(b).contains(ESkillType.Get_Shield1));
		Of<AIController>(bot).enabled = false;
		bot.transform.position = Player.transform.position + new Vector3(dx, 0, dz);
		return bot;
	}

	/// <summary>The skill ids shown on the slot machine's middle row (the sprites' icons).</summary>
	public static int[] Offered()
	{
		return EngineHost.AllObjects().Where(o => o.activeInHierarchy && o.GetComponent<Tile>() != null
				&& Mathf.Abs(o.transform.localPosition.y) < 1f)
			.OrderBy(o => o.transform.parent.localPosition.x).Select(o => o.GetComponent<Tile>().GetTileType()).ToArray();
	}

	public static EasyJoystick Stick(GameObject joy) { return joy.GetComponent<EasyJoystick>(); }

	/// <summary>Holds a stick at (x, y) for n frames, then lets it go.</summary>
	public static void Push(GameObject joy, float x, float y, int n)
	{
		Stick(joy).Press(new Vector2(x, y));
		EngineHost.RunFrames(n);
		Stick(joy).Release();
	}

	public static T Of<T>(GameObject go) where T : Component { return go.GetComponent<T>(); }

	/// <summary>Arrows in flight shot by the given character.</summary>
	public static ArrowController[] ArrowsOf(GameObject shooter)
	{
		FieldInfo owner = typeof(ArrowController).GetField("parentPlayer", BindingFlags.NonPublic | BindingFlags.Instance);
		return Game.ArrowObjects.GetComponentsInChildren<ArrowController>().Where(a => (Transform)owner.GetValue(a) == shooter.transform).ToArray();
	}

	/// <summary>Brings n experience orbs onto the player, one a frame.</summary>
	public static void Eat(int n, Transform orbs = null)
	{
		for (int i = 0; i < n; i++)
		{
			(orbs ?? Game.ExpObjects.transform).GetChild(i).position = Player.transform.position;
			EngineHost.RunFrames(1);
		}
	}

	/// <summary>The player takes a lethal hit; the game-over panel opens once the body has faded.</summary>
	public static void Die()
	{
		Of<HPController>(Player).reduceHP(10000);
		EngineHost.RunFrames(100);
	}

	public static string Text(string name) { return Boot.Find(name).GetComponent<UILabel>().text; }

	/// <summary>Leaderboard row i (1..6): rank, name and score.</summary>
	public static string[] Row(int i)
	{
		Transform row = Boot.Find("rank" + i).transform;
		return new[] { Text("rank" + i), row.Find("Label1").GetComponent<UILabel>().text, row.Find("Label2").GetComponent<UILabel>().text };
	}
}
