/*
 * Keeps the offline roster of AI players. onStart decides how many of each difficulty make up
 * AINumber, destroys the previous AIs and spawns new ones under GameValues.AIObjects. Each AI is
 * tracked in m_AIList and in its type list, and destoryAI uses the type list to spawn a
 * replacement of the same type, so the counts stay constant. getAllObjs builds its result from the
 * scene hierarchy rather than these lists.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AIManager : Singleton<AIManager> {

	private int heighAINumber;
	private int middleAINumber;
	private int commonAINumber;
    public int AINumber = 8;
	public List<GameObject> m_AIList = new List<GameObject>();
	public List<GameObject> m_heighList = new List<GameObject>();
	public List<GameObject> m_middleList = new List<GameObject>();
	public List<GameObject> m_commonList = new List<GameObject>();
    public void onStart()
    {
        if(Singleton<GameValues>.Instance.OnNet)
        {
            return;
        }
        // Integer Random.Range excludes the upper bound, so there is always 1 high and 2 middle
        // AI, leaving 5 common with the default AINumber of 8.
        heighAINumber = UnityEngine.Random.Range(1,2);
        middleAINumber = UnityEngine.Random.Range(2,3);
        commonAINumber = AINumber - heighAINumber - middleAINumber;
        for (int i = 0; i < m_AIList.Count; i++)
        {
            GameObject.Destroy(m_AIList[i]);
        }
        m_AIList.Clear();
        m_heighList.Clear();
        m_middleList.Clear();
        m_commonList.Clear();

        // AIs are spawned only when a player exists.
        if (Singleton<GameValues>.Instance.player)
        {
            StartCoroutine(createAIs());
        }
    }
	/// <summary>
	/// Every AI is created in one frame, before the single yield.
	/// </summary>
	private IEnumerator createAIs()
	{
		for (int i = 0; i < heighAINumber; i++) {
			createAI(EAIType.Heigh,m_heighList);
		}
		for (int i = 0; i < middleAINumber; i++) {
			createAI(EAIType.Middle,m_middleList);
		}
		for (int i = 0; i < commonAINumber; i++) {
			createAI(EAIType.Common,m_commonList);
		}
        yield return null;
	}
	private void createAI(EAIType type, List<GameObject> llist)
	{
        // Combines the base player prefab with a random skin model as a child named "pp", which
        // AIController.check looks up by that name.
        GameObject go = Instantiate(Resources.Load("player/player0"),Vector3.zero,Quaternion.identity) as GameObject;

		int skinId = getRandomSkin();
		string path = "player/skin/pp" + skinId;
		GameObject pp = Instantiate (Resources.Load (path)) as GameObject;

        pp.transform.parent = go.transform;
        pp.transform.localPosition = new Vector3 (0, -1, 0);
        pp.name = "pp";

        PlayerEvent pE = go.GetComponent<PlayerEvent> ();
		pE.initBody ();
		pE.playerType = EPlayerType.eAI;
		pE.skinId = skinId;

        // The controller's deferred setLevel reads the type that setType assigns further down, so
        // setType must follow in this same call.
        go.AddComponent<AIController>();
		go.GetComponent<CheckController>().check();

		pE.defence = 0;
		pE.setHP(HPController.MAXHPINIT);
        pE.setName(Singleton<GameValues>.Instance.getRandomName());
        go.transform.parent = Singleton<GameValues>.Instance.AIObjects.transform;
		Vector2 pos = Singleton<GameValues>.Instance.randomPosition();
        go.transform.localPosition = new Vector3 (pos.x, 1, pos.y);

		go.GetComponent<AIController> ().setType (type);

		llist.Add (go);
		m_AIList.Add (go);
	}
	/// <summary>
	/// A replacement of the same type is spawned before removal; an object found in no type list is
	/// still removed and destroyed, without a replacement.
	/// </summary>
	public void destoryAI(GameObject obj)
	{
		if (m_heighList.Contains (obj)) {
			m_heighList.Remove (obj);
			createAI (EAIType.Heigh,m_heighList);
		} else if (m_middleList.Contains (obj)) {
			m_middleList.Remove (obj);
			createAI (EAIType.Middle,m_middleList);
		} else if (m_commonList.Contains (obj)) {
			m_commonList.Remove (obj);
			createAI (EAIType.Common,m_commonList);
		}

        m_AIList.Remove(obj);
		Destroy (obj);
	}
	public bool isInList(GameObject obj)
	{
        return m_AIList.Contains(obj);
    }
    public bool isInAllList(GameObject obj)
    {
        List<GameObject> cLlist = getAllObjs();
        return cLlist.Contains(obj);
    }
    /// <summary>
    /// Returns a new list on every call: each PlayerEvent owner under AIObjects, whether or not
    /// this manager spawned it, followed by the player.
    /// </summary>
    public List<GameObject> getAllObjs()
    {
        List<GameObject> nlist = new List<GameObject>();
        PlayerEvent[] list = Singleton<GameValues>.Instance.AIObjects.GetComponentsInChildren<PlayerEvent>();
        for (int i = 0; i < list.Length; i++)
        {
            nlist.Add(list[i].gameObject);
        }
        nlist.Add(Singleton<GameValues>.Instance.player);
        return nlist;
    }
	private int getRandomSkin()
	{
		int[] skins = new int[]{1,2,3,4,5,6,7,8,10,13};
		// Range(0, 10) yields 0–9, matching the ten skin ids.
		int random = UnityEngine.Random.Range (0, 10);
		return skins[random];
	}
    public void clear()
    {
        if(Singleton<GameValues>.Instance.AIObjects)
        {
            NGUITools.DestroyChildren(Singleton<GameValues>.Instance.AIObjects.transform);
        }
		m_AIList.Clear();
		m_heighList.Clear();
		m_middleList.Clear();
		m_commonList.Clear();
	}
    public void reset()
    {
        onStart();
    }
}
