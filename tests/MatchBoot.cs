using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>Drives an offline match through the start menu, the joysticks and the skill slot machine.</summary>
static class MatchBoot
{
	public static GameValues Game { get { return Singleton<GameValues>.Instance; } }
	public static GameObject Player { get { return Game.player; } }

	/// <summary>The start menu, a nickname typed, "offline" clicked; past the tutorial unless firstGame.</summary>
	public static void Offline(bool firstGame = false)
	{
		Clean();
		Boot.Start();
		if (!firstGame)
			Singleton<UserDataManager>.Instance.setIsFirstGame();
		Boot.Find("inputItem").GetComponent<UIInput>().value = "Bob";
		Boot.Click("offlineButton");
	}

	/// <summary>The panel stack is static: a panel left on it from a finished test keeps the next start menu from opening.</summary>
	public static void Clean() { UIManager.m_stack.Clear(); }

	/// <summary>An offline match after the first skill is chosen, so both sticks are on.</summary>
	public static void Playing()
	{
		Offline();
		Choose(0);
	}

	/// <summary>Waits for the slot machine to stop and clicks tile i (0..2); returns the skill id it offered.</summary>
	public static int Choose(int i)
	{
		EngineHost.RunFrames(110);
		int id = Offered()[i];
		Boot.Click("skill" + (i + 1));
		return id;
	}

	/// <summary>The skill ids shown on the slot machine's middle row (the sprites' icons).</summary>
	public static int[] Offered()
	{
		SkillManager sm = Singleton<SkillManager>.Instance;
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
}
