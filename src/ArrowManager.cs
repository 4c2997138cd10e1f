/*
 * Keeps the spikes a server reports in step with pooled scene objects, and collects spike
 * placements for sending. updateSpike first returns to the pool every tracked spike whose id is
 * missing from the new list, then builds one for each listed id not yet tracked, so calling it
 * twice with the same list changes nothing. Building goes through downloadJson, which picks an
 * owner transform and dispatches on the skill type to a creator. Each creator positions the pooled
 * object, configures its ArrowController and records it in m_list by id. Separately, uploadJson
 * appends scaled snapshots to a JSON array that getJsonData hands out and clear drops.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// Entry in ArrowManager's table; the skill type is kept so the object can be handed back to the
/// matching pool when the spike is removed.
/// </summary>
public class SpikeClass
{
	//id,死神之握的数据
	public ESkillType type;//控制的类型，以做移除
	public GameObject obj;//entityId控制的数据

	public SpikeClass() { }
}

public class ArrowManager : Singleton<ArrowManager>
{
	private JsonData m_JsonData = new JsonData();
	/// <summary>
	/// Spikes by id. An id is present only after its pool object was obtained, so a spike whose
	/// pool was empty is tried again on the next update.
	/// </summary>
	private Dictionary<long, SpikeClass> m_list = new Dictionary<long, SpikeClass>();
	/// <summary>
	/// Euler angles applied to every spawned spike: a 90-degree turn about X.
	/// </summary>
	private Vector3 temVec3 = new Vector3(90f, 0, 0);
	public ArrowManager()
	{
	}

	public void OnStart()
	{
	}

	/// <summary>
	/// 创建快照，并放置到giveup的json里面,
	/// </summary>
	public void uploadJson(float x, float y, float hit, ESkillType type)
	{
		// Scaling by 100 and casting keeps two decimals as a whole number, truncated toward zero:
		// x = 1.239 gives 123, and -1.239 gives -123.
		x = (int)(x * 100);
		y = (int)(y * 100);
		hit = (int)(hit * 100);
		JsonData jb = new JsonData();
		jb["x"] = x;
		jb["y"] = y;
		jb["hit"] = hit;
		jb["skillId"] = (int)(type);

		// clear() leaves the array null, so the first snapshot after it starts a new one.
		if (m_JsonData == null)
			m_JsonData = new JsonData();
		m_JsonData.Add(jb);
	}

	/// <summary>
	/// 创建武器，与id绑定
	/// </summary>
	/// <param name="id"></param>
	/// <param name="entityId"></param>
	/// <param name="x"></param>
	/// <param name="y"></param>
	/// <param name="hit"></param>
	private void downloadJson(long id, long entityId, float x, float y, float hit, int type)
	{
		// The owner is the local player when the entity id matches our own; otherwise it is looked
		// up among enemies, and a missing enemy leaves the spike without an owner.
		bool isLocalPlayer = (Singleton<TempNetData>.Instance.entityId == entityId);
		GameObject go;
		if (!isLocalPlayer)
			go = Singleton<EnemyManager>.Instance.getEnemyByEntityId(entityId);
		else
			go = Singleton<GameValues>.Instance.player;

		// Unity's bool test on the GameObject also counts a destroyed owner as absent, which gives
		// the spike a null owner.
		Transform parentObj = go ? go.transform : null;
		ESkillType speStype = (ESkillType)type;

		// Types other than the three below create nothing and leave the id untracked.
		switch (speStype)
		{
			case ESkillType.Change_Cross:
				createCross(id, parentObj, x, y, hit);
				break;
			case ESkillType.Change_Radial:
				createRadial(id, parentObj, x, y, hit);
				break;
			case ESkillType.Special_Nail:
				createRadial1(id, parentObj, x, y, hit);
				break;
		}
	}

	private void createCross(long id, Transform parentObj, float x, float y, float hit)
	{
		GameObject obj = Singleton<PoolManager>.Instance.getObjectByType(ESkillType.Change_Cross);
		if (obj != null)
		{
			// x and y are used as received, on the ground plane at height 1; reparenting
			// afterwards keeps this world position.
			obj.transform.position = new Vector3(x, 1f, y);
			obj.transform.localRotation = Quaternion.Euler(temVec3);
			obj.transform.localScale = Vector3.one * 1.5f;
			obj.transform.parent = Singleton<GameValues>.Instance.ArrowObjects.transform;
			obj.transform.name = "cross_stay";

			ArrowController ac = obj.transform.GetComponent<ArrowController>();
			ac.hit = hit;
			ac.crossStay = true;
			ac.setPlayer(parentObj, false);
			ac.setArrowType(ESkillType.Change_Cross);
			// Only the cross path sets the image type, to TYPE_END.
			ac.setArrowImageType(ESkillType.TYPE_END);
			ac.setState(EArrowControl.Move);

			SpikeClass sc = new SpikeClass();
			sc.type = ESkillType.Change_Cross;
			sc.obj = obj;
			// Add throws on an id already present; createNew only reaches here for ids it did not
			// find.
			m_list.Add(id, sc);
		}
	}

	private void createRadial(long id, Transform parentObj, float x, float y, float hit)
	{

		GameObject obj = Singleton<PoolManager>.Instance.getObjectByType(ESkillType.Change_Radial);
		// As on the cross path, an empty pool records nothing.
		if (obj == null)
			return;

		obj.transform.position = new Vector3(x, 1f, y);
		obj.transform.localScale = Vector3.one * 2;
		obj.transform.localRotation = Quaternion.Euler(temVec3);
		obj.transform.parent = Singleton<GameValues>.Instance.ArrowObjects.transform;
		obj.transform.name = "dici";

		ArrowController ac = obj.transform.GetComponent<ArrowController>();
		ac.hit = hit;
		ac.crossStay = true;
		ac.setPlayer(parentObj, false);
		ac.setArrowType(ESkillType.Change_Radial);
		ac.setState(EArrowControl.Move);

		SpikeClass sc = new SpikeClass();
		sc.type = ESkillType.Change_Radial;
		sc.obj = obj;
		m_list.Add(id, sc);
	}

	private void createRadial1(long id, Transform parentObj, float x, float y, float hit)
	{
		GameObject obj = Singleton<PoolManager>.Instance.getObjectByType(ESkillType.Change_Radial);
		if (obj == null)
			return;

		obj.transform.position = new Vector3(x, 1f, y);
		obj.transform.localScale = Vector3.one * 2;
		obj.transform.localRotation = Quaternion.Euler(temVec3);
		obj.transform.parent = Singleton<GameValues>.Instance.ArrowObjects.transform;
		obj.transform.name = "dici";

		ArrowController ac = obj.transform.GetComponent<ArrowController>();
		ac.hit = hit;
		ac.crossStay = true;
		ac.setPlayer(parentObj, false);
		ac.setArrowType(ESkillType.Change_Radial);
		ac.setState(EArrowControl.Move);

		SpikeClass sc = new SpikeClass();
		sc.type = ESkillType.Special_Nail;
		sc.obj = obj;
		m_list.Add(id, sc);
	}

	/// <summary>
	/// 更新服务器传过来的数据
	/// </summary>
	public void updateSpike(List<Spike> data)
	{
		// Removal runs before creation. An empty list therefore removes every tracked spike and
		// creates none.
		removeUnused(data);
		createNew(data);
	}

	/// <summary>
	/// 移除不用的
	/// </summary>
	private void removeUnused(List<Spike> data)
	{
		//首先找出所有m_list里面不存在于data里的元素，加入removeList要移除
		List<long> removeList = new List<long>();
		foreach (KeyValuePair<long, SpikeClass> kv in m_list)
		{
			bool find = false;
			// Linear scan against every entry's entityId, so the cost is tracked count times list
			// length.
			for (int i = 0; i < data.Count; ++i)
			{
				Spike spk = data[i];
				if (spk.entityId == kv.Key)
					find = true;
			}
			if (!find)
				removeList.Add(kv.Key);
		}
		//移除 removeList
		for (int i = 0; i < removeList.Count; ++i)
		{
			// Keys are gathered first because removing from m_list while enumerating it would
			// throw.
			long key = removeList[i];
			Singleton<PoolManager>.Instance.removePoolObjectByType(m_list[key].type, m_list[key].obj);
			m_list.Remove(key);
		}
	}

	/// <summary>
	/// 创建新的
	/// </summary>
	private void createNew(List<Spike> data)
	{
		//找出data里面不存在于m_list的数据，加入中并创建
		foreach (Spike sp in data)
		{
			// A repeated entityId within one list is built only once: the first creation adds it,
			// so later copies see it as present.
			if (!m_list.ContainsKey(sp.entityId))
			{
				// The spike's own entityId becomes the table key, and topEntityId selects the
				// owner.
				downloadJson(sp.entityId, sp.topEntityId, sp.x, sp.y, sp.hit, sp.type);
			}
		}
	}

	public JsonData getJsonData()
	{
		return m_JsonData;
	}

	public void clear()
	{
		// After this, getJsonData returns null until uploadJson runs again.
		m_JsonData = null;
	}
}
