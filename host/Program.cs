// The engine's part in a console: loads the start scene "Game", runs frames, and turns the commands
// typed on standard input (one a line) into input and printouts. It adds no game logic.
// Settings: GAME_SEED (random seed), GAME_PREFS (the PlayerPrefs file, read by the engine),
// GAME_SERVER (host:port of the game server, for NetConfig's HTTP and socket URLs; frames then run
// at wall-clock pace).
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;

static class Program
{
	static void Main()
	{
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		string seed = Environment.GetEnvironmentVariable("GAME_SEED");
		if (!string.IsNullOrEmpty(seed)) UnityEngine.Random.InitState(int.Parse(seed));
		string server = Environment.GetEnvironmentVariable("GAME_SERVER");
		bool online = !string.IsNullOrEmpty(server);
		if (online)
		{
			NetConfig.HttpUrl = "http://" + server;
			NetConfig.SocketUrl = "ws://" + server;
		}
		SceneManager.LoadScene("Game");
		EngineHost.Frame();
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string[] a = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
			if (a.Length == 0) continue;
			try
			{
				switch (a[0])
				{
					// Online, frames keep wall-clock pace (0.02 s each), as the server's replies do.
					case "frames": for (int n = int.Parse(a[1]); n > 0; n--) { EngineHost.Frame(); if (online) System.Threading.Thread.Sleep(20); } break;
					case "click": { GameObject go = Find(a[1]); if (go) UICamera.Notify(go, "OnClick", null); break; }
					case "type":
						{
							GameObject go = Find(a[1]);
							UIInput input = go ? go.GetComponent<UIInput>() : null;
							if (input) input.value = a.Length > 2 ? a[2] : "";
							else if (go) Console.WriteLine("no input at " + a[1]);
							break;
						}
					case "stick":
						{
							EasyJoystick j = Stick(a[1]);
							string[] d = a[2].Split(' ', StringSplitOptions.RemoveEmptyEntries);
							j.Press(new Vector2(float.Parse(d[0]), float.Parse(d[1])));
							break;
						}
					case "release": Stick(a[1]).Release(); break;
					case "pause": EngineHost.ApplicationPause(true); break;
					case "resume": EngineHost.ApplicationPause(false); break;
					case "show": Show(); break;
					case "quit": EngineHost.ApplicationQuit(); return;
					default: Console.WriteLine("unknown command " + a[0]); break;
				}
			}
			catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
			{
				Console.WriteLine("bad command: " + line);
			}
		}
		EngineHost.ApplicationQuit();
	}

	static EasyJoystick Stick(string which)
	{
		GameObject go = which == "move" ? Singleton<GameValues>.Instance.moveJoy : which == "arrow" ? Singleton<GameValues>.Instance.arrowJoy : null;
		if (!go) throw new ArgumentException(which);
		EasyJoystick j = go.GetComponent<EasyJoystick>();
		if (!j.enabled || !go.activeInHierarchy) Console.WriteLine("stick " + which + " is off");
		return j;
	}

	static string PathOf(Transform t)
	{
		return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
	}

	// The object whose path is PATH or ends with /PATH (so a plain name works too), active preferred.
	static GameObject Find(string path)
	{
		GameObject found = null;
		foreach (GameObject go in EngineHost.AllObjects())
		{
			string p = PathOf(go.transform);
			if (p != path && !p.EndsWith("/" + path)) continue;
			if (go.activeInHierarchy) return go;
			if (!found) found = go;
		}
		if (!found) Console.WriteLine("no object " + path);
		return found;
	}

	static void Show()
	{
		foreach (GameObject go in EngineHost.AllObjects())
		{
			if (!go.activeInHierarchy) continue;
			string p = PathOf(go.transform);
			foreach (UILabel l in go.GetComponents<UILabel>()) if (l.enabled) Console.WriteLine(p + ": " + l.text);
			foreach (TextMesh m in go.GetComponents<TextMesh>()) Console.WriteLine(p + ": " + m.text);
			foreach (UISprite s in go.GetComponents<UISprite>()) if (s.enabled && s.spriteName != "") Console.WriteLine(p + " [" + s.spriteName + "]");
		}
		GameValues gv = Singleton<GameValues>.Instance;
		if (!gv.player) return;
		HPController hp = gv.player.GetComponent<HPController>();
		PlayerEvent pe = gv.player.GetComponent<PlayerEvent>();
		Console.WriteLine("player " + gv.player.name + " at " + gv.player.transform.position + " hp " + hp.HP + "/" + hp.MaxHP
			+ " level " + Singleton<LevelManager>.Instance.getLevel()
			+ " score " + (gv.OnNet ? Singleton<TempNetData>.Instance.score : Singleton<LevelManager>.Instance.totalCount)
			+ (pe.getIsDead() ? " dead" : ""));
	}
}
