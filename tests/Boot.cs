using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game the way the host does: a clean engine, then the start scene.</summary>
static class Boot
{
	public static void Start(bool keepPrefs = false)
	{
		Environment.SetEnvironmentVariable("GAME_PREFS", Path.Combine(Path.GetTempPath(), "game-tests-prefs.json"));
		EngineHost.Reset();
		if (!keepPrefs)
			PlayerPrefs.DeleteAll();
		UnityEngine.Random.InitState(1);
		SceneManager.LoadScene("Game");
		EngineHost.RunFrames(2);
	}

	public static GameObject Find(string name)
	{
		return EngineHost.AllObjects().FirstOrDefault(o => o.activeInHierarchy && o.name == name);
	}

	public static void Click(string name)
	{
		UICamera.Notify(Find(name), "OnClick", null);
		EngineHost.RunFrames(2);
	}
}
