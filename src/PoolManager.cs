using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps inactive game objects for reuse, by name (a path or "Exp"/"Hp") or by skill type.
/// An object given out by name carries a SpawnPool holding that name, so removePoolObject finds its pool.
/// </summary>
public class PoolManager : Singleton<PoolManager>
{
	private Dictionary<object, List<GameObject>> m_pool = new Dictionary<object, List<GameObject>>();

	/// <summary>
	/// A pooled object of that name, or a new copy of prefab (null when prefab is null).
	/// </summary>
	public GameObject getObjectByName(string name, Object prefab)
	{
		GameObject obj = take(name);
		if (!obj && prefab)
		{
			obj = Instantiate(prefab) as GameObject;
		}
		if (obj)
		{
			SpawnPool sp = obj.GetComponent<SpawnPool>();
			if (!sp)
			{
				sp = obj.AddComponent<SpawnPool>();
			}
			sp.reset(name);
		}
		return obj;
	}

	/// <summary>
	/// A pooled object of that type, or null when there is none.
	/// </summary>
	public GameObject getObjectByType(ESkillType type)
	{
		return take(type);
	}

	public void removePoolObject(GameObject obj)
	{
		if (!obj)
		{
			return;
		}
		SpawnPool sp = obj.GetComponent<SpawnPool>();
		if (sp)
		{
			put(sp.name, obj);
		}
		else
		{
			Destroy(obj);
		}
	}

	public void removePoolObjectByName(string name, GameObject obj)
	{
		put(name, obj);
	}

	public void removePoolObjectByType(ESkillType type, GameObject obj)
	{
		put(type, obj);
	}

	/// <summary>
	/// Destroys the pooled objects and empties the pool.
	/// </summary>
	public void clear()
	{
		foreach (List<GameObject> list in m_pool.Values)
		{
			foreach (GameObject obj in list)
			{
				if (obj)
				{
					Destroy(obj);
				}
			}
		}
		m_pool.Clear();
	}

	private GameObject take(object key)
	{
		List<GameObject> list;
		if (m_pool.TryGetValue(key, out list))
		{
			// Objects destroyed with their parent while pooled are skipped.
			while (list.Count > 0)
			{
				GameObject obj = list[list.Count - 1];
				list.RemoveAt(list.Count - 1);
				if (obj)
				{
					obj.SetActive(true);
					return obj;
				}
			}
		}
		return null;
	}

	private void put(object key, GameObject obj)
	{
		if (!obj)
		{
			return;
		}
		obj.SetActive(false);
		List<GameObject> list;
		if (!m_pool.TryGetValue(key, out list))
		{
			list = new List<GameObject>();
			m_pool[key] = list;
		}
		// An object returned twice is kept once, so it is never given out twice.
		if (!list.Contains(obj))
		{
			list.Add(obj);
		}
	}
}
