/*
 * Keeps exp (type 1) and HP (type 2) pickups on the map in two modes. In networked mode, the
 * server's object lists drive pooled objects held in m_FoodList by id: createObjects fills it, and
 * onUpdateObjs diffs each new list against the previous one. In offline mode, initFoods and a
 * 10-second Update timer instantiate pickups at TileMapManager random cells into m_pExpList and
 * m_pHPList, up to 140 and 30. onStart must set the bgSize-derived spawn bounds before getRandomAI
 * is used.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Axis-aligned rectangle that initBlankVector builds from an object's position and scale.
/// </summary>
public class BlankData
{
    public float minx;
    public float maxx;
    public float miny;
    public float maxy;
}

public class FoodsManager : Singleton<FoodsManager>
{

    /// <summary>
    /// Networked pickups keyed by server id. Entries can point at objects Unity has since
    /// destroyed, which onUpdateObjs drops.
    /// </summary>
    private Dictionary<int, GameObject> m_FoodList = new Dictionary<int, GameObject>();
    private List<GameObject> m_pExpList = new List<GameObject>();
    private List<GameObject> m_pHPList = new List<GameObject>();
    private List<BlankData> m_blankVector = new List<BlankData>();
    public float bgSize;
    private int ExpNumber = 140;
    private int HPNumber = 30; 
    private float crevice = 0.5f;
    public List<GameObject> m_BlankList ;
    private float randomMin;
    private float randomMax;
    private float currentTime;

    private Vector3 tempVec = new Vector3(0f, 0.51f, 0f);
    private Vector3 rotateVec = new Vector3(0f, 0f, 0f);


    /// <summary>
    /// Previous server list, the baseline that onUpdateObjs compares against to find vanished ids.
    /// </summary>
    private List<Obj> _LastObjs;

    private float updateTime = 10f;
    private bool isInitFoods;

    public void onStart() {
         // Inset by crevice from each edge; bgSize 40 gives −19.5 to 19.5.
         randomMin = -bgSize / 2 + crevice;
         randomMax = bgSize / 2 - crevice;
    }

    private void initBlankVector() {
        for (int i = 0; i < m_BlankList.Count; i++) {
            BlankData bdata = new BlankData();
            // The centre is shifted by (−20, +20) and padded by 0.2 beyond half the scale.
            // Example: position (25, 5) with scale (4, 2) gives x 2.8–7.2 and y 23.8–26.2.
            float spx = m_BlankList[i].transform.localPosition.x - 20;
            float spy = m_BlankList[i].transform.localPosition.y + 20;
            float minx = spx - m_BlankList[i].transform.localScale.x / 2 - 0.2f;
            float miny = spy - m_BlankList[i].transform.localScale.y / 2 - 0.2f;
            float maxx = spx + m_BlankList[i].transform.localScale.x / 2 + 0.2f;
            float maxy = spy + m_BlankList[i].transform.localScale.y / 2 + 0.2f;
            bdata.minx = minx;
            bdata.miny = miny;
            bdata.maxx = maxx;
            bdata.maxy = maxy;
            m_blankVector.Add(bdata);
        }
    }

    /// <summary>
    /// 传入数组生成东西
    /// </summary>
    /// <param name="objs"></param>
    public void createObjects(List<Obj> objs)
    {
        // Stored as the baseline for the next onUpdateObjs diff.
        _LastObjs = objs;
        int len = objs.Count;
        for (int i = 0; i < len; i++)
        {
               createObjects(objs[i]);
        }
    }
    /// <summary>
    /// 传入obj创建东西
    /// </summary>
    /// <param name="obj"></param>
    public void createObjects(Obj obj)
    { 
        // Types other than 1 and 2 create nothing. Indexer assignment replaces an existing entry
        // for the same id rather than throwing as Add would.
        int type = obj.type;
        // Server y becomes world z; height stays at tempVec's 0.51.
        tempVec.x = obj.x;
        tempVec.z = obj.y;
        if (type == 1)
        {
            GameObject go = createExp(obj.id);
            go.transform.position = tempVec;
            m_FoodList[obj.id] = go;
        }
        else if (type == 2)
        {
            GameObject go = createHP(obj.id);
            go.transform.position = tempVec;
            m_FoodList[obj.id] = go;
        }
    }

    /// <summary>
    /// 随机一个ai出生
    /// </summary>
    /// <returns></returns>
    public Vector3 getRandomAI()
    {
        float x = UnityEngine.Random.Range(randomMin, randomMax);
        float y =UnityEngine.Random.Range(randomMin, randomMax);
 
        // Height is fixed at 1; both horizontal axes use the onStart bounds.
        Vector3 pos = new Vector3(x,1,y);
        return pos;
    }

    //刷新经验物体
    public void onUpdateObjs(List<Obj> objs)
    {
        List<int> removeIndex = new List<int>();
        int len = objs.Count;
        //移除服务端已经消失的食物
        if(_LastObjs!=null){
        int leng = _LastObjs.Count;
            for (int j = 0; j < leng; j++)
            {
                bool isHas = false;
                for (int i = 0; i < len; i++)
                {
                    if (_LastObjs[j].id == objs[i].id)
                    {
                        isHas = true;
                    }
                }

                if (!isHas)
                {
                    removeIndex.Add(_LastObjs[j].id);
                }
            }
        }




        //移除服务端没有的物体
        _LastObjs = objs;

        for (int i = 0; i < len; i++)
        { 
             Obj obj=objs[i];
             if (m_FoodList.ContainsKey(obj.id))
             {
                 GameObject go = m_FoodList[obj.id];
                 // Unity's bool test is false for destroyed objects. That entry is dropped here
                 // and, being missing next time, gets recreated on the following update.
                 if (go)
                 {
                     go.SetActive(true);
                     tempVec.x = obj.x;
                     tempVec.z = obj.y;
                     go.transform.position = tempVec;
                 }
                 else
                 {
                     m_FoodList.Remove(obj.id);
                 }
             }
             else
             {
                 createObjects(obj);
             }
        }
        int removeLen = removeIndex.Count;
        for (int i = 0; i < removeLen; i++)
        {
            int id = removeIndex[i];
            if (m_FoodList.ContainsKey(id))
            {
                // Removed objects go back to the pool rather than being destroyed.
                Singleton<PoolManager>.Instance.removePoolObject(m_FoodList[id]);
                m_FoodList.Remove(id);
            }
        }
    }


    private GameObject createExp(int name) {
        GameObject goodExp = Singleton<PoolManager>.Instance.getObjectByName("Exp", Singleton<GameValues>.Instance.ExpObj);
        goodExp.transform.parent = Singleton<GameValues>.Instance.ExpObjects.transform;
        // Naming by id lets removeFood(GameObject) parse the id back from the name.
        goodExp.name = name.ToString();
        goodExp.transform.localRotation = Quaternion.Euler(rotateVec);
        return goodExp;
    }

    private GameObject createHP(int name)
    {
        GameObject goodHp = Singleton<PoolManager>.Instance.getObjectByName("Hp", Singleton<GameValues>.Instance.HPObj);
        goodHp.transform.parent = Singleton<GameValues>.Instance.HPObjects.transform;
        goodHp.name = name.ToString();
        goodHp.transform.localRotation = Quaternion.Euler(rotateVec);
        return goodHp;
    }


    private void createExp() 
    {
        // Offline spawns only; in networked mode nothing is created, so the offline lists stay
        // empty.
        if(Singleton<GameValues>.Instance.OnNet)
        {
            return;
        }
        Vector2 realPos = new Vector2();
        // randomXY returns the placement and writes realPos, whose values become the object's name
        // as "x,y".
        Vector2 pos =Singleton<TileMapManager>.Instance.randomXY(ref realPos);
        Vector3 posAwayFromDeath =new  Vector3(pos.x, 0.5f, pos.y);
        GameObject goodExp=Instantiate(Singleton<GameValues>.Instance.ExpObj, Vector3.zero, Quaternion.identity) as GameObject;
        goodExp.transform.parent = Singleton<GameValues>.Instance.ExpObjects.transform;
        goodExp.transform.name = "" + realPos.x + "," + realPos.y + "";
        goodExp.transform.localPosition = posAwayFromDeath;
        goodExp.transform.localRotation = Quaternion.Euler(rotateVec);  
        m_pExpList.Add(goodExp);
    }

    private void createHP() {
        if (Singleton<GameValues>.Instance.OnNet)
        {
            return;
        }
        Vector2 realPos = new Vector2();
        Vector2 pos = Singleton<TileMapManager>.Instance.randomXY(ref realPos);
        Vector3 posAwayFromDeath = new Vector3(pos.x, 0.5f, pos.y);
        GameObject goodHp = Instantiate(Singleton<GameValues>.Instance.HPObj, Vector3.zero, Quaternion.identity) as GameObject;
        goodHp.transform.parent = Singleton<GameValues>.Instance.HPObjects.transform;
        goodHp.transform.name = "" + realPos.x + "," + realPos.y + "";
        goodHp.transform.localPosition = posAwayFromDeath;
        goodHp.transform.localRotation = Quaternion.Euler(rotateVec);
        m_pHPList.Add(goodHp);
    }
    public void removeFood(GameObject obj) { 
        Singleton<PoolManager>.Instance.removePoolObject(obj);
        // Expects a name made only of the numeric id, as createExp(int) and createHP(int) set it;
        // int.Parse throws otherwise.
        int id =int.Parse(obj.name);
        if (m_FoodList.ContainsKey(id))
        {
            m_FoodList.Remove(id);
        }
        
    }

    public void clearOfflineFoods()
    {
        // Touches only offline pickups; pooled networked ones in m_FoodList are left alone.
        if(m_pExpList.Count==0&&m_pHPList.Count==0){return;}
        for (int i = 0; i < m_pExpList.Count; i++) {
            Destroy(m_pExpList[i]);      
        }
        for (int i = 0; i < m_pHPList.Count; i++)
        {
            Destroy(m_pHPList[i]);
        }
        m_pExpList.Clear();
        m_pHPList.Clear();
    }

    public void reset() {
        // Destroys every child of both containers, pooled and offline alike, then forgets all
        // tracking.
        NGUITools.DestroyChildren(Singleton<GameValues>.Instance.ExpObjects.transform);
        NGUITools.DestroyChildren(Singleton<GameValues>.Instance.HPObjects.transform);
        m_FoodList.Clear();
        m_pExpList.Clear();
        m_pHPList.Clear();
    }

    /// <summary>
    /// Relocates instead of removing. The old cell is released through removeXY using x and z, and
    /// a new random cell is taken with the height kept. The name is rewritten and the BoxCollider
    /// re-enabled so the pickup can be hit again.
    /// </summary>
    public void removeFood(EFoodType type, GameObject obj)
    {
        // Returns for null or destroyed objects.
        if (!obj) {
            return;
        }
        Singleton<TileMapManager>.Instance.removeXY(obj.transform.position.x, obj.transform.position.z) ;
        Vector2 realPos = new Vector2();
        Vector2 pos = Singleton<TileMapManager>.Instance.randomXY(ref realPos);
        obj.transform.position = new Vector3(pos.x, obj.transform.position.y, pos.y );
        obj.transform.name = "" + realPos.x + "," + realPos.y + "";
        BoxCollider boxCollider= obj.GetComponent<BoxCollider>(); 
        if(boxCollider){
            boxCollider.enabled=true ;
        }   
    }

    public void initFoods()
    {
        isInitFoods = true;
        for (int i = 0; i < m_pExpList.Count; i++)
        {
            Destroy(m_pExpList[i]);
        }
        for (int i = 0; i < m_pHPList.Count; i++)
        {
            Destroy(m_pHPList[i]);
        }
        m_pExpList.Clear();
        m_pHPList.Clear();

        // Old offline pickups are destroyed first, so a call leaves exactly 140 exp and 30 HP
        // offline, or none in networked mode.
        for (int i = 0; i < ExpNumber; i++)
        {
            createExp();
        }
        for (int i = 0; i < HPNumber; i++)
        {
            createHP();
        }
    }

    public void Update()
    {
        // Skipped while networked food updates are on. Otherwise doUpdate runs once more than
        // updateTime (10 s) has passed since the last run; currentTime starts at 0, so the first
        // run comes after 10 s of game time.
        if(Singleton<GameValues>.Instance.OnNet && Singleton<GameValues>.Instance.isUpdateNetFood)
        {
            return ;
        }
        if(Time.time-currentTime>updateTime)
        {
            currentTime=Time.time;
            doUpdate();
        }
    }

    private void doUpdate()
    {
        if (Singleton<GameValues>.Instance.OnNet && Singleton<GameValues>.Instance.isUpdateNetFood)
        {
            return;
        }
        // Tops up only the shortfall: 125 exp in the list gives 15 new ones, and 140 or more gives
        // none.
        int expNumber = m_pExpList.Count;
        for (int i = expNumber; i < ExpNumber; i++)
        {
            createExp();
        }

        int hpNumber = m_pHPList.Count;
        for (int i = hpNumber; i < HPNumber; i++)
        {
            createHP();
        }
    }

    private bool isInBlank(float x, float y) {
        return false;
    }

}
