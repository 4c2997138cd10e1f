/*
 * Keeps the registry of pets in a match. checkBaby creates a pet from network data, updateBaby
 * forwards synced movement and shots, removeBaby drops it, and getMyBabiesJsonData gathers the
 * local player's pets. Each pet is keyed by Utils.getBabyId(id, entityId). m_BabyBaseList holds
 * all pets, m_MyBabyList only the local player's, and m_babyId records each key added. checkBaby
 * must run before updateBaby for a key, because updates for unknown keys are dropped.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class BabyManager : Singleton<BabyManager>
{
    //宠物父物体
    public GameObject BabyObjects;
    //宠物列表
    public Dictionary<string, BabyBase> m_BabyBaseList = new Dictionary<string, BabyBase>();
    public Dictionary<string, BabyBase> m_MyBabyList = new Dictionary<string, BabyBase>();
    public List<string> m_babyId = new List<string>();
    JsonData m_MyBabies = new JsonData();

    public void checkBaby(long id, int type, long entityId, float x, float z)
    {
        // Type 0 means the entity has no pet; any other value is cast straight to ESkillType.
        if (type == 0)
        {
            return;
        }
        string name = Utils.getBabyId(id, entityId);
        // An existing key is ignored, which also stops the Add calls below from throwing on
        // duplicates.
        if (m_BabyBaseList.ContainsKey(name))
        {
            return;
        }
        // The owner is the local player when entityId matches ours, otherwise the enemy with that
        // entity id. If neither is found, nothing is created.
        bool isPlayer = Singleton<TempNetData>.Instance.entityId == entityId;
        ESkillType eskillType = (ESkillType)type;
        GameObject parentPlayer = null;
        if (!isPlayer)
        {
            parentPlayer = Singleton<EnemyManager>.Instance.getEnemyByEntityId(entityId);
        }
        else
        {
            parentPlayer = Singleton<GameValues>.Instance.player.gameObject;
        }
        if (!parentPlayer)
        {
            return;
        }
        Transform parentPlayerTF = parentPlayer.transform;

        // The prefab path is "Baby/" plus the enum name, for example "Baby/Pet_TrackBaby".
        GameObject baby = Instantiate(Resources.Load("Baby/" + eskillType.ToString())) as GameObject;
        baby.transform.parent = Singleton<GameValues>.Instance.BabyObjects.transform;
        // A coordinate above half the map size falls back to the owner's own local coordinate.
        // Example: mapSize 20 gives a limit of 10, so x = 12 becomes the owner's x.
        if (x > Singleton<MapRandomer>.Instance.mapSize / 2f)
        {
            x = parentPlayer.transform.localPosition.x;
        }
        if (z > Singleton<MapRandomer>.Instance.mapSize / 2f)
        {
            z = parentPlayer.transform.localPosition.z;
        }
        baby.transform.localPosition = new Vector3(x, 1, z);
        baby.transform.localRotation = Quaternion.identity;
        baby.transform.name = name;
        switch (eskillType)
        {
            case ESkillType.Pet_DirectionSameBaby:
                baby.AddComponent<BabyDirectionSame>().setPlayer(parentPlayerTF);
                break;
            case ESkillType.Pet_BoomerangBaby:
                // Only this pet is reparented to its owner; the others stay under BabyObjects and
                // follow by moving themselves.
                baby.transform.parent = parentPlayerTF;
                baby.AddComponent<BabyBoomerang>().setPlayer(parentPlayerTF);                
                break;
            case ESkillType.Pet_TrackBaby:
                baby.AddComponent<BabyTrack>().setPlayer(parentPlayerTF);                
                break;
            case ESkillType.Pet_ObliqueBaby:
                baby.AddComponent<BabyOblique>().setPlayer(parentPlayerTF);                
                break;
            case ESkillType.Pet_Shuriken:
                baby.AddComponent<BabyShuriken>().setPlayer(parentPlayerTF);                
                break;
            case ESkillType.Pet_LaserCannonBaby:
                baby.AddComponent<BabyLaserCannon>().setPlayer(parentPlayerTF);                
                break;
            case ESkillType.Pet_SickleBaby:
                baby.AddComponent<BabySickle>().setPlayer(parentPlayerTF);                
                break;
            case ESkillType.Pet_BombCircle:
                baby.AddComponent<BabyBombCircle>().setPlayer(parentPlayerTF);                
                break;
            default:                
                break;
        }
        // A type with no case adds no BabyBase, so this returns before registration unless the
        // prefab already has one.
        BabyBase db = baby.GetComponent<BabyBase>();
        if (!db)
        {
            return;
        }
        db.babyid = name;
        db.eneityid = id;
        m_BabyBaseList.Add(name, db);
        m_babyId.Add(name);
        if (isPlayer)
        {
            m_MyBabyList.Add(name, db);
        }
        // The owner is notified last, after the pet is in every collection.
        parentPlayer.GetComponent<PlayerEvent>().OnNetBaby(baby); 
    }

    public void updateBaby(string id, float x, float z, float vx, float vz, long shootTime, float shootAngle)
    {
        if (!m_BabyBaseList.ContainsKey(id))
        {
            return;
        }
        // The bool test catches destroyed pets through Unity's object check, and inactive pets are
        // skipped too. Movement is applied before the shot.
        if (m_BabyBaseList[id] && m_BabyBaseList[id].gameObject.activeSelf)
        {
            m_BabyBaseList[id].OnNetMove(x, z, vx, vz);
            m_BabyBaseList[id].OnNetShoot(shootTime, shootAngle);
        }
    }

    public void removeBaby(string id)
    {
        // Removes from the main map and the local-pet map; m_babyId keeps the entry.
        if (m_BabyBaseList.ContainsKey(id))
        {
            m_BabyBaseList.Remove(id);
        }        
        // Dictionary.Remove on a missing key returns false without throwing.
        m_MyBabyList.Remove(id);
    }
    public JsonData getMyBabiesJsonData()
    {
        if (m_MyBabyList.Count == 0)
        {
            return null;
        }
        // The same JsonData instance is cleared and refilled on each call, so a previously
        // returned value is overwritten. With no local pets the method returns null instead.
        m_MyBabies.Clear();
        foreach (KeyValuePair<string, BabyBase> pair in m_MyBabyList)
        {
            m_MyBabies.Add(pair.Value.getJsonData());
        }
        return m_MyBabies;
    }
	
	public void clear()
	{
		m_BabyBaseList.Clear();
		m_MyBabyList.Clear();
	}
}
