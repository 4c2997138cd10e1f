/*
 * Keeps the match's other heroes as EnemyMove components keyed by entity id, and the local hero as
 * a PlayerMove. createPlayer and createHttpEnemys build them from the first server list. Each
 * later onEnemyUpdate compares the new list with the previous one. Present heroes are updated or
 * created, vanished living ones are hidden but kept, and dead or destroyed ones are dropped from
 * the dictionary. The player queries return fixed defaults while no player object exists, and
 * isShowingMachine latches once a slot machine is reported.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyManager : Singleton<EnemyManager> {

    private Dictionary<long, EnemyMove> enemyDic = new Dictionary<long, EnemyMove>();
    public GameObject _player;
    private PlayerMove _PlayerMove;
    private List<SocketHeroData> _LastHeros;
    /// <summary>
    /// This is a shared scratch vector with y fixed at 1; the server's point.y becomes world z.
    /// </summary>
    private Vector3 tempVec = new Vector3(0, 1, 0);

    public GameObject createPlayer(SocketHeroData hero)
    {
        tempVec.x = hero.point.x;
        tempVec.z = hero.point.y;
        SkillManager.Instance.reset();
        _player = GameValues.Instance.createPlayerFromNet(tempVec,hero.nickName,hero.skinId);

        // A prefab that already carries PlayerMove keeps its own; otherwise one is added.
        _PlayerMove = _player.GetComponent<PlayerMove>();
        if (_PlayerMove == null)
        {
            _PlayerMove = _player.AddComponent<PlayerMove>();
            _PlayerMove.check();
        }
        _PlayerMove.init(hero);
        Debugger.Log("================================_PlayerMove init");
        return _player;
    }

    public bool getIsShowSlotMachine(){
        // While isShowingMachine is true, no further machine is reported; a true answer from the
        // player sets it.
        if (isShowingMachine){
            return false;
        }
        if (_PlayerMove == null)
        {
            Debugger.Log("getIsShowSlotMachine ----- _PlayerMove === null");
            return false;
        }

        bool machine = _PlayerMove.getIsShowSlotMachine();
        if (machine){
            isShowingMachine = true;
        }
        return machine;
    }

    // 创建角色数组
    public void createHttpEnemys(List<SocketHeroData> heros)
    {
        // Stores this list as the baseline that the next onEnemyUpdate compares against.
        _LastHeros = heros;
        int nLength = heros.Count;
        for (int i = 0; i < nLength;i++)
        {
            createEnemy(heros[i]);
        }
    }

    // 创建角色
	public void createEnemy(SocketHeroData enemyData)
	{
        // 是自己直接返回
        if (TempNetData.Instance.userId == enemyData.userId)
        {
            return;
        }
        
        GameObject enemy = Instantiate(Resources.Load("player/player0"), Vector3.zero, Quaternion.identity) as GameObject;
        int nSkinId = enemyData.skinId;
        Debug.Log("skinId==="+nSkinId);
        // Skin ids outside 1..16 fall back to 1; for example, 0 and 17 both load pp1.
        if (nSkinId <= 0 || nSkinId > 16)
        {
            nSkinId = 1;
        }
        // 创建人物身体
        string body = "player/skin/pp" + nSkinId;
        GameObject child = Instantiate(Resources.Load(body)) as GameObject;
        child.transform.parent = enemy.transform;
        // The body sits 1 unit below the root, which the shared vector places at y 1.
        child.transform.localPosition = new Vector3(0, -1f, 0);
		child.transform.name = "pp";

        PlayerEvent instPlayerEvent = enemy.GetComponent<PlayerEvent>();
        instPlayerEvent.initBody();
        instPlayerEvent.playerType = EPlayerType.eEnemy;
        instPlayerEvent.skinId = nSkinId;
        // 测试外挂
        enemy.GetComponent<CheckController>().check();

        instPlayerEvent.defence = 0;
        instPlayerEvent.setName(enemyData.nickName);

        instPlayerEvent.initHP(enemyData.hp, enemyData.hpMax);
        enemy.transform.parent = GameValues.Instance.AIObjects.transform;
		tempVec.x = enemyData.point.x;
		tempVec.z = enemyData.point.y;
        enemy.transform.position = tempVec;
        EnemyMove instPlayerMoveScript = enemy.transform.GetComponent<EnemyMove>();
        if (instPlayerMoveScript == null)
        {
            instPlayerMoveScript = enemy.AddComponent<EnemyMove>();
            instPlayerMoveScript.check();
        }
        instPlayerMoveScript.entityId = enemyData.entityId;
        if (enemyData.skill != null)
        {
            instPlayerMoveScript.lastSkillTime = enemyData.skill.skillTime;
        }
		// Dictionary.Add throws on an id that is already present; onEnemyUpdate checks ContainsKey
		// before it calls createEnemy.
		enemyDic.Add(enemyData.entityId, instPlayerMoveScript);
        if (enemyData.skillList != null && enemyData.skillList.Count > 0)
        {
            instPlayerMoveScript.onCheckSkill(enemyData.skillList);
        }
        
        if (enemyData.buffs != null && enemyData.buffs.Count > 0)
        {
            instPlayerMoveScript.updateBuffs(enemyData.buffs);
        }
        if (enemyData.babys != null && enemyData.babys.Count >0)
        {
            instPlayerMoveScript.updateBabys(enemyData.babys);
        }
		
	}

    

    public void onEnemyUpdate(List<SocketHeroData> heros)
    {
        if (heros == null){
            return ;
        }
        List<long> removeList = new List<long>();
        int nLength = heros.Count;
        int nRemoveLength = 0;
        if (_LastHeros != null)
        {
            nRemoveLength = _LastHeros.Count;
            // Any id in the previous list that is missing from the new one is queued for removal.
            // For example, previous 1,2,3 and new 2,3,4 queue 1, and 4 is created below.
            for (int j = 0; j < nRemoveLength;j++)
            {
                bool stillPresent = false;
                for (int k = 0; k < nLength;k++)
                {
                    if (_LastHeros[j].entityId == heros[k].entityId){
                        stillPresent = true;
                    }
                }
                if (!stillPresent){
                    removeList.Add(_LastHeros[j].entityId);
                }
            }
            
        }
        
        // The new list becomes the baseline before the updates, so the next call compares against
        // it.
        _LastHeros = heros;
        for (int i = 0; i < nLength; i++)
        {
            SocketHeroData socketHeroData = heros[i];
            if (enemyDic.ContainsKey(socketHeroData.entityId) )
            {
                EnemyMove playerController = enemyDic[socketHeroData.entityId];
                if (playerController)
                {
                    // Reactivates an enemy that an earlier update hid, before applying the new
                    // data.
                    playerController.gameObject.SetActive(true);
                    playerController.playerEvent.babyShow(true);
                    playerController.onNetUpdate(socketHeroData);
                }
            } else {
                // The own hero also reaches this branch on every update, and createEnemy ignores
                // it.
                createEnemy(socketHeroData);
            }
        }

        nRemoveLength = removeList.Count;
        for (int i = 0; i < nRemoveLength;i++)
        {
            long removeId = removeList[i];
            if (enemyDic.ContainsKey(removeId))
            {
                EnemyMove playerController = enemyDic[removeId];
                if (playerController)
                {
                    // A living hero that vanished is only hidden, along with its babies, so it can
                    // reappear with the same object. A dead one, or one whose component was
                    // destroyed, loses its dictionary entry.
                    if (!playerController.playerEvent.getIsDead())
                    {
                        playerController.playerEvent.babyShow(false);
                        playerController.gameObject.SetActive(false);
                    }else {
                        enemyDic.Remove(removeId);
                    }
                    
                }else {
                    enemyDic.Remove(removeId);
                }
            }
        }
    }

    public void onEnemyUpdateByEntityId(long entityId,SocketHeroData moveData)
    {
        
        // Unlike onEnemyUpdate, this makes no visibility changes.
        if (enemyDic.ContainsKey(entityId))
        {
            EnemyMove playerController = enemyDic[entityId];
            playerController.onNetUpdate(moveData);
        }else {
            createEnemy(moveData);
        }
    }

    public void onPlayerUpdate(SocketHeroData enemyMoveData){
        // Updates only when a player exists and the data carries the local userId.
        if (_player && TempNetData.Instance.userId == enemyMoveData.userId){
            _PlayerMove.onPlayerUpdate(enemyMoveData);
        }
    }

    

	// 清除角色
	public void Clear()
	{
		// Only the references are dropped; the enemy objects are not destroyed here.
		enemyDic.Clear();
        TempNetData.Instance.skillTime = 0;
	}

    public void playPlayerDead()
    {
        if(_player)
        {
            _PlayerMove.playDead();
        }
    }
    
	public bool getPlayerIsDead()
	{
        if(_player)
        {
            return _PlayerMove._playerEvent.getIsDead();
        }
		// With no player, the player counts as dead, which stops BattleManager from sending.
		return true;
	}

    public float getPlayerMaxHP()
    {
        if (_player)
        {
            return _PlayerMove.getPlayerMaxHP();
        }
        // 100 is the fallback maximum HP when no player exists.
        return 100;
    }    

    public bool isShowingMachine = false;


    public bool getIsMoving()
    {
        if (_player)
        {
            return _PlayerMove.getIsMoving();
        }
        return false;
    }

	public List<GameObject> getAllEnemys()
	{
		
		List<GameObject> list = new List<GameObject>();
		
		foreach (KeyValuePair<long, EnemyMove> kvp in enemyDic)
		{
			// Components that were destroyed but are still in the dictionary are skipped.
			if (kvp.Value)
				list.Add(kvp.Value.gameObject);
		}

		return list;
	}

    public GameObject getEnemyByEntityId(long entityID)
    {
        if (enemyDic.ContainsKey(entityID) && enemyDic[entityID])
        {
            return enemyDic[entityID].gameObject;
        }
        return null;
    }
}
