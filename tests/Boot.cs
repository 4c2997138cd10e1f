using System;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game the way the host does: a clean engine, then the start scene.</summary>
static class Boot
{
	public static void Start(bool keepPrefs = false, int seed = 1)
	{
		Environment.SetEnvironmentVariable("GAME_PREFS", Path.Combine(Path.GetTempPath(), "game-tests-prefs-" + Environment.ProcessId + ".json"));
		EngineHost.Reset();
		// The open-panel stack is static: a new game in the same process starts with none.
		UIManager.m_stack.Clear();
		if (!keepPrefs)
			PlayerPrefs.DeleteAll();
		UnityEngine.Random.InitState(seed);
		SceneManager.LoadScene("Game");
		EngineHost.RunFrames(2);
	}

	/// <summary>The active object with that name, or whose path ends with the given one, e.g. "SetingPanel(Clone)/sound".</summary>
	public static GameObject Find(string path)
	{
		return EngineHost.AllObjects().FirstOrDefault(o => o.activeInHierarchy && ("/" + PathOf(o.transform)).EndsWith("/" + path));
	}

	static string PathOf(Transform t) { return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name; }

	/// <summary>Runs frames at the engine's pace (0.02 s) in wall-clock time until cond holds; false after the seconds pass.
	/// Online replies arrive in wall-clock time.</summary>
	public static bool Until(Func<bool> cond, double seconds)
	{
		DateTime end = DateTime.Now.AddSeconds(seconds);
		while (!cond())
		{
			if (DateTime.Now > end)
				return false;
			EngineHost.Frame();
			Thread.Sleep(20);
		}
		return true;
	}

	public static void Click(string name)
	{
		UICamera.Notify(Find(name), "OnClick", null);
		EngineHost.RunFrames(2);
	}
}
