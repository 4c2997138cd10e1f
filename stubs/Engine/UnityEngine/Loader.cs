// Stand-in for the Unity engine: builds prefabs and scenes from JSON object trees (fields set by reflection before Awake).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	internal static class Loader
	{
		class Ctx { public List<GameObject> roots = new List<GameObject>(); public bool scene; public List<(object, JsonElement)> fills = new List<(object, JsonElement)>(); }
		static readonly object Skip = new object();
		static readonly JsonDocumentOptions Options = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };
		static Dictionary<string, Type> types = new Dictionary<string, Type>();
		static bool scanned;
		const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		// A prefab: a template tree, not in the scene, not awake.
		internal static GameObject LoadPrefab(string file)
		{
			using JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file), Options);
			Ctx ctx = new Ctx();
			ctx.roots.Add(Build(doc.RootElement, null, ctx, Path.GetFileNameWithoutExtension(file)));
			Fill(ctx);
			return ctx.roots[0];
		}

		internal static void LoadScene(string file)
		{
			using JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file), Options);
			Ctx ctx = new Ctx { scene = true };
			foreach (JsonElement e in doc.RootElement.GetProperty("objects").EnumerateArray()) ctx.roots.Add(Build(e, null, ctx, "GameObject"));
			Fill(ctx);
			Runtime.Spawn(ctx.roots);
		}

		static GameObject Build(JsonElement e, Transform parent, Ctx ctx, string defaultName)
		{
			GameObject go = new GameObject(e.TryGetProperty("name", out JsonElement n) ? n.GetString() : defaultName, false);
			if (e.TryGetProperty("tag", out JsonElement tag)) go.tag = tag.GetString();
			if (e.TryGetProperty("layer", out JsonElement layer)) go.layer = layer.GetInt32();
			if (e.TryGetProperty("active", out JsonElement active)) go.activeSelfValue = active.GetBoolean();
			Transform t = go.transform;
			if (e.TryGetProperty("position", out JsonElement p)) t.lpos = (Vector3)Convert(p, typeof(Vector3), ctx);
			if (e.TryGetProperty("rotation", out JsonElement r)) t.lrot = Quaternion.Euler((Vector3)Convert(r, typeof(Vector3), ctx));
			if (e.TryGetProperty("scale", out JsonElement s)) t.lscale = (Vector3)Convert(s, typeof(Vector3), ctx);
			if (parent != null) { t.parentT = parent; parent.children.Add(t); }
			if (e.TryGetProperty("components", out JsonElement comps))
				foreach (JsonElement c in comps.EnumerateArray())
				{
					string name = c.GetProperty("type").GetString();
					Type type = FindType(name);
					if (type == null) { Debug.LogError("Unknown component type " + name + " on " + go.name); continue; }
					Component comp = type == typeof(Transform) ? t : go.AddComponent(type);
					if (c.TryGetProperty("enabled", out JsonElement en) && !en.GetBoolean())
					{
						if (comp is Behaviour b) b.enabledValue = false;
						else if (comp is Collider col) col.enabledValue = false;
					}
					ctx.fills.Add((comp, c));
				}
			if (e.TryGetProperty("children", out JsonElement children))
				foreach (JsonElement c in children.EnumerateArray()) Build(c, t, ctx, "GameObject");
			return go;
		}

		static void Fill(Ctx ctx)
		{
			foreach (var (target, e) in ctx.fills) SetMembers(target, e, ctx);
		}

		static void SetMembers(object target, JsonElement e, Ctx ctx)
		{
			foreach (JsonProperty p in e.EnumerateObject())
			{
				if (p.Name == "type" || p.Name == "enabled" && (target is Behaviour || target is Collider)) continue;
				FieldInfo f = null;
				PropertyInfo prop = null;
				for (Type t = target.GetType(); t != null && f == null && prop == null; t = t.BaseType)
				{
					// Any field with the JSON name is set, whether it is private or
					// [NonSerialized]; Unity's serializer loads only public or [SerializeField]
					// fields that are not [NonSerialized].
					f = t.GetField(p.Name, All);
					// A writable property is set when no field has the name; Unity's serializer
					// writes fields only and never calls property setters.
					if (f == null) { prop = t.GetProperty(p.Name, All); if (prop != null && !prop.CanWrite) prop = null; }
				}
				Type ft = f?.FieldType ?? prop?.PropertyType;
				if (ft == null) { Debug.LogWarning("No field " + p.Name + " on " + target.GetType().Name); continue; }
				object v = Convert(p.Value, ft, ctx);
				if (v == Skip) continue;
				if (f != null) f.SetValue(target, v); else prop.SetValue(target, v);
			}
		}

		static object Convert(JsonElement j, Type t, Ctx ctx)
		{
			if (j.ValueKind == JsonValueKind.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
			if (t == typeof(string)) return j.ValueKind == JsonValueKind.String ? j.GetString() : j.GetRawText();
			if (t.IsEnum) return j.ValueKind == JsonValueKind.String ? Enum.Parse(t, j.GetString(), true) : Enum.ToObject(t, j.GetInt64());
			if (t == typeof(bool)) return j.ValueKind == JsonValueKind.Number ? j.GetDouble() != 0 : j.GetBoolean();
			if (t.IsPrimitive || t == typeof(decimal)) return System.Convert.ChangeType(j.GetDouble(), t, CultureInfo.InvariantCulture);
			if (j.ValueKind == JsonValueKind.Array && (t == typeof(Vector2) || t == typeof(Vector3) || t == typeof(Vector4) || t == typeof(Color) || t == typeof(Rect) || t == typeof(Quaternion)))
			{
				float[] a = new float[4];
				int n = 0;
				foreach (JsonElement x in j.EnumerateArray()) if (n < 4) a[n++] = x.GetSingle();
				if (t == typeof(Vector2)) return new Vector2(a[0], a[1]);
				if (t == typeof(Vector3)) return new Vector3(a[0], a[1], a[2]);
				if (t == typeof(Vector4)) return new Vector4(a[0], a[1], a[2], a[3]);
				if (t == typeof(Color)) return new Color(a[0], a[1], a[2], n > 3 ? a[3] : 1);
				if (t == typeof(Rect)) return new Rect(a[0], a[1], a[2], a[3]);
				return n > 3 ? new Quaternion(a[0], a[1], a[2], a[3]) : Quaternion.Euler(a[0], a[1], a[2]);
			}
			if (typeof(Object).IsAssignableFrom(t) && j.ValueKind == JsonValueKind.String) return Ref(j.GetString(), t, ctx);
			if (j.ValueKind == JsonValueKind.Object && j.TryGetProperty("asset", out JsonElement asset))
				return Resources.Load(asset.GetString(), t);
			if (j.ValueKind == JsonValueKind.Array && (t.IsArray || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))
			{
				Type et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
				List<object> items = new List<object>();
				foreach (JsonElement x in j.EnumerateArray()) { object v = Convert(x, et, ctx); if (v != Skip) items.Add(v); }
				if (t.IsArray)
				{
					Array arr = Array.CreateInstance(et, items.Count);
					for (int i = 0; i < items.Count; i++) arr.SetValue(items[i], i);
					return arr;
				}
				IList list = (IList)Activator.CreateInstance(t);
				foreach (object v in items) list.Add(v);
				return list;
			}
			// Any concrete non-component class is built from a JSON object, whether it is
			// [Serializable] or not; Unity's serializer fills only serializable classes.
			if (j.ValueKind == JsonValueKind.Object && !t.IsAbstract && !t.IsInterface && !typeof(Component).IsAssignableFrom(t) && t != typeof(GameObject))
			{
				object o = Activator.CreateInstance(t, true);
				SetMembers(o, j, ctx);
				return o;
			}
			Debug.LogWarning("Cannot set a " + t.Name + " from " + j.GetRawText());
			return Skip;
		}

		// "@" is the tree's root, "@a/b" a path under it; in a scene the first segment names a top-level object.
		static object Ref(string s, Type t, Ctx ctx)
		{
			if (!s.StartsWith("@")) { Debug.LogWarning("Not a reference: " + s); return Skip; }
			string path = s.Substring(1);
			GameObject go = null;
			if (ctx.scene)
			{
				int k = path.IndexOf('/');
				string first = k < 0 ? path : path.Substring(0, k);
				GameObject root = ctx.roots.Find(r => r.name == first);
				if (root != null) go = k < 0 ? root : root.transform.Find(path.Substring(k + 1))?.gameObject;
			}
			else go = path == "" ? ctx.roots[0] : ctx.roots[0].transform.Find(path)?.gameObject;
			if (go == null) { Debug.LogWarning("No object at " + s); return null; }
			if (t.IsAssignableFrom(typeof(GameObject))) return go;
			Component c = go.GetComponent(t);
			if (c == null) Debug.LogWarning("No " + t.Name + " at " + s);
			return c;
		}

		// A component type by simple name, across every loaded assembly (and those beside the program).
		internal static Type FindType(string name)
		{
			if (types.TryGetValue(name, out Type found)) return found;
			found = Search(name);
			if (found == null && !scanned)
			{
				scanned = true;
				foreach (string dll in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
					try { Assembly.Load(AssemblyName.GetAssemblyName(dll)); } catch (Exception) { }
				found = Search(name);
			}
			if (found != null) types[name] = found;
			return found;
		}
		static Type Search(string name)
		{
			Type any = null;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] ts;
				try { ts = a.GetTypes(); } catch (ReflectionTypeLoadException ex) { ts = ex.Types; }
				foreach (Type t in ts)
					if (t != null && (t.Name == name || t.FullName == name))
					{
						if (typeof(Component).IsAssignableFrom(t)) return t;
						any ??= t;
					}
			}
			return any;
		}
	}
}
