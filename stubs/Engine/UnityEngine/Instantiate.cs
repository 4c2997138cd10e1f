// Stand-in for the Unity engine: Object.Instantiate, a deep copy of an object tree with references inside the tree pointed at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Cloner
	{
		static readonly object Skip = new object();
		const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static Object Instantiate(Object original, Vector3? pos, Quaternion? rot, Transform parent)
		{
			if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original is Component oc ? oc.gameObject : original as GameObject;
			if (src == null)
			{
				Object copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject root = CopyTree(src, map);
			root.name = src.name + "(Clone)";
			if (parent != null) root.transform.SetParent(parent, false);
			else if (src.transform.parentT != null) { root.transform.lpos = src.transform.position; root.transform.lrot = src.transform.rotation; }
			if (pos.HasValue) root.transform.position = pos.Value;
			if (rot.HasValue) root.transform.rotation = rot.Value;
			CopyFields(map);
			Runtime.Spawn(new[] { root });
			return (Object)map[original];
		}

		// Copies a tree as templates-to-be (not yet in the scene); fills map with object and component pairs.
		internal static GameObject CopyTree(GameObject s, Dictionary<object, object> map)
		{
			GameObject c = new GameObject(s.name, false);
			c.tag = s.tag;
			c.layer = s.layer;
			c.activeSelfValue = s.activeSelfValue;
			Transform st = s.transform, ct = c.transform;
			ct.lpos = st.lpos; ct.lrot = st.lrot; ct.lscale = st.lscale;
			map[s] = c;
			map[st] = ct;
			foreach (Component sc in s.comps)
			{
				if (sc is Transform || sc.destroyed) continue;
				Component cc = (Component)Activator.CreateInstance(sc.GetType(), true);
				cc.go = c;
				c.comps.Add(cc);
				map[sc] = cc;
			}
			foreach (Transform ch in st.children)
			{
				if (ch.destroyed) continue;
				GameObject cch = CopyTree(ch.go, map);
				cch.transform.parentT = ct;
				ct.children.Add(cch.transform);
			}
			return c;
		}

		internal static void CopyFields(Dictionary<object, object> map)
		{
			foreach (var kv in new List<KeyValuePair<object, object>>(map))
				if (kv.Key is Component sc && !(sc is Transform))
				{
					Component cc = (Component)kv.Value;
					if (sc is Behaviour sb) ((Behaviour)cc).enabledValue = sb.enabledValue;
					if (sc is Collider sl) ((Collider)cc).enabledValue = sl.enabledValue;
					for (Type t = sc.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
						foreach (FieldInfo f in t.GetFields(All))
						{
							// Private fields are copied here even without [SerializeField];
							// Unity's Instantiate copies only the fields its serializer saves, so
							// plain private fields keep their defaults on a Unity copy.
							if (f.IsNotSerialized || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType) || f.Name.StartsWith("<")) continue;
							object v = Copy(f.GetValue(sc), map);
							if (v != Skip) f.SetValue(cc, v);
						}
				}
		}

		// A value as the copy holds it: engine objects remapped, lists, arrays and [Serializable] plain class instances copied;
		// other class instances are not copied (the copy keeps what its constructor gave), as the engine's serializer does.
		static object Copy(object v, Dictionary<object, object> map)
		{
			if (v == null) return null;
			// An object reached twice maps to one shared copy here; Unity's serializer writes
			// plain [Serializable] instances inline, so two fields sharing one instance get
			// separate copies.
			if (map.TryGetValue(v, out object m)) return m;
			if (v is Object || v is string || v.GetType().IsValueType) return v;
			Type t = v.GetType();
			if (v is Array a)
			{
				Array r = Array.CreateInstance(t.GetElementType(), a.Length);
				map[v] = r;
				for (int i = 0; i < a.Length; i++) r.SetValue(Elem(a.GetValue(i), map), i);
				return r;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList r = (IList)Activator.CreateInstance(t);
				map[v] = r;
				foreach (object e in (IList)v) r.Add(Elem(e, map));
				return r;
			}
			if (v is Delegate || !t.IsSerializable || t.Assembly == typeof(object).Assembly || t.Namespace != null && t.Namespace.StartsWith("System")) return Skip;
			ConstructorInfo ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			object o = ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(t);
			map[v] = o;
			for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
				foreach (FieldInfo f in bt.GetFields(All))
				{
					if (f.IsNotSerialized) continue;
					object fv = f.GetValue(v);
					// Delegates inside copied plain objects are kept and rebound here; Unity's
					// serializer does not save C# delegate fields, so Unity's copies lose them.
					if (fv is Delegate d) { f.SetValue(o, Rebind(d, map)); continue; }
					object c = Copy(fv, map);
					if (c != Skip) f.SetValue(o, c);
				}
			return o;
		}
		static object Elem(object e, Dictionary<object, object> map) { object c = Copy(e, map); return c == Skip ? e : c; }

		// A delegate on an object of the tree is pointed at that object's copy.
		static Delegate Rebind(Delegate d, Dictionary<object, object> map)
		{
			Delegate r = null;
			foreach (Delegate one in d.GetInvocationList())
				r = Delegate.Combine(r, one.Target != null && map.TryGetValue(one.Target, out object nt)
					? Delegate.CreateDelegate(one.GetType(), nt, one.Method) : one);
			return r;
		}
	}
}
