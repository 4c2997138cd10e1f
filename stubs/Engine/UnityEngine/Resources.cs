// Stand-in for the Unity engine: Resources (files under EngineHost.ResourcesRoot) and SceneManager (scene files as JSON object trees).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		internal static Dictionary<string, Object> cache = new Dictionary<string, Object>();
		static readonly string[] Text = { ".csv", ".txt", ".xml", ".bytes" }, Image = { ".png", ".jpg" }, Sound = { ".wav", ".mp3", ".ogg" };

		public static Object Load(string path) => Load(path, typeof(Object));
		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
		public static Object Load(string path, Type type)
		{
			string key = path + "|" + type.Name;
			if (cache.TryGetValue(key, out Object o) && o) return o;
			o = Find(path, type);
			if (o != null) cache[key] = o;
			return o;
		}

		// Paths match without regard to case, as in the engine.
		static Object Find(string path, Type type)
		{
			string dir = EngineHost.ResourcesRoot;
			string[] parts = path.Split('/');
			for (int i = 0; i < parts.Length - 1 && dir != null; i++)
				dir = Array.Find(Directory.Exists(dir) ? Directory.GetDirectories(dir) : new string[0], d => string.Equals(Path.GetFileName(d), parts[i], StringComparison.OrdinalIgnoreCase));
			if (dir == null || !Directory.Exists(dir)) return null;
			string stem = parts[parts.Length - 1];
			foreach (string file in Directory.GetFiles(dir))
			{
				if (!string.Equals(Path.GetFileNameWithoutExtension(file), stem, StringComparison.OrdinalIgnoreCase)) continue;
				string ext = Path.GetExtension(file).ToLowerInvariant();
				Object o = null;
				if (type == typeof(TextAsset) || Array.IndexOf(Text, ext) >= 0 && type.IsAssignableFrom(typeof(TextAsset)))
					o = new TextAsset(File.ReadAllText(file));
				else if (ext == ".json" && (type.IsAssignableFrom(typeof(GameObject)) || typeof(Component).IsAssignableFrom(type)))
				{
					if (!cache.TryGetValue(file, out Object prefab) || !prefab) cache[file] = prefab = Loader.LoadPrefab(file);
					o = type.IsAssignableFrom(typeof(GameObject)) ? prefab : ((GameObject)prefab).GetComponent(type);
					if (o != null) return o;
				}
				else if (Array.IndexOf(Image, ext) >= 0 && type == typeof(Sprite))
					o = Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), new Vector2(0.5f, 0.5f));
				else if (Array.IndexOf(Image, ext) >= 0 && type.IsAssignableFrom(typeof(Texture2D)))
					o = new Texture2D(2, 2);
				else if (Array.IndexOf(Sound, ext) >= 0 && type.IsAssignableFrom(typeof(AudioClip)))
					o = new AudioClip();
				if (o == null) continue;
				o.name = Path.GetFileNameWithoutExtension(file);
				return o;
			}
			return null;
		}

	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name;
	}

	public static class SceneManager
	{
		internal static string active = "";

		public static Scene GetActiveScene() => new Scene { name = active };
		// Records the name; where Resources/Scenes/<name>.json exists, the objects not kept on load go and its objects are created.
		public static void LoadScene(string name)
		{
			active = name;
			string file = System.IO.Path.Combine(EngineHost.ResourcesRoot, "Scenes", name + ".json");
			if (!System.IO.File.Exists(file)) return;
			foreach (GameObject go in Runtime.objects.ToArray())
				if (go.transform.parentT == null && !go.ddol) Runtime.DestroyNow(go);
			Loader.LoadScene(file);
		}
		public static AsyncOperation LoadSceneAsync(string name) { LoadScene(name); return new AsyncOperation(); }
	}
}

namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction { }
}
