/*
 * Drives the networked match. initData parses the pairing reply into a HerosList and stores it
 * with the room id and the player's own entity id. onCreateHeros runs after it, enters the in-game
 * state once, and builds the player, enemies, objects and spikes from that list. While
 * isSendSocketData holds, onUpdate sends the player position, and onEnemysMove takes the latest
 * received packet, parses it and passes it to handleSocketData. A normal packet reaches
 * onUpdateHerosNew, which updates the player and saved kill counters, periodically checks the slot
 * machine, and then hands every hero to EnemyManager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;

public class BattleManager : Singleton<BattleManager>
{
    private GameObject _player;
    public void onCreateHeros()
    {
        Debugger.Log("onCreateHeros");
        // Calls made after the game has started do nothing, so the scene is built only once.
        if (TempNetData.Instance.gameState == GameState.E_Game_In_Game){
            Debugger.Log("isalready in");
            return ;
        }
        UIManager.showLoading(false);
        TempNetData.Instance.gameState = GameState.E_Game_In_Game;
        TempNetData.Instance.closeType = CloseType.E_Type_None;
        BattleStartNet.Instance.isCanSendMsg = true;
        UIManager.PopAll();
        LitJson.JsonData socketJson = TempNetData.Instance.pairJsonData;

        if (TempNetData.Instance.herosList != null)
        {
            Debugger.Log("gggggggggggggggggggggg");
            HerosList herosList = TempNetData.Instance.herosList;

            // This local timestamp is the base the pets subtract when they stamp a shot time.
            TempNetData.Instance.enterRoomTime = NetUtil.GetTimeStamp();
            int nlength = herosList.heros.Count;
            for (int i = 0; i < nlength; i++)
            {
                SocketHeroData data = herosList.heros[i];
                if (TempNetData.Instance.userId == data.userId)
                {
                    // Only a living own hero sets entityId and creates the player; otherwise no
                    // player is created here.
                    if (data.hp>0){
                        TempNetData.Instance.entityId = data.entityId;
                        _player = EnemyManager.Instance.createPlayer(data);
                        break;
                    }
                }

            }
            // The full list, own hero included, is passed on; createEnemy skips the entry whose
            // userId matches.
            EnemyManager.Instance.createHttpEnemys(herosList.heros);
            FoodsManager.Instance.createObjects(herosList.objs);
            ArrowManager.Instance.updateSpike(herosList.spikes);
            BattleNet.Instance.setRoomId(herosList.room.roomId);
            GameValues.Instance.reset();
            GameValues.Instance.playAgain();
            
            if (EnemyManager.Instance.getIsShowSlotMachine()){
                SkillManager.Instance.showSkill();
            }
            BattleNet.Instance.startRankingList();
        }
    }

    public void initData(){
        LitJson.JsonData socketJson = TempNetData.Instance.pairJsonData;
        // Without a data key, herosList becomes null, and onCreateHeros then skips all building.
        if (socketJson != null && ((IDictionary)socketJson).Contains("data")){
            LitJson.JsonData dataJson = socketJson["data"];
            HerosList herosList = NetClassData.getHerosList(dataJson);
            TempNetData.Instance.herosList = herosList;
            TempNetData.Instance.roomId = herosList.room.roomId;
            int nlength = herosList.heros.Count;
            for (int i = 0; i < nlength; i++)
            {
                SocketHeroData data = herosList.heros[i];
                if (TempNetData.Instance.userId == data.userId)
                {
                    if (data.hp>0){
                        TempNetData.Instance.entityId = data.entityId;
                        break;
                    }
                }

            }
            MapRandomer.Instance.initMap(herosList.room.roomMap);
        }else {
            TempNetData.Instance.herosList = null;
        }
    }

    private Vector3 tempVector = new Vector3(0,0,0);
    private List<SocketHeroData> lastHerosList = new List<SocketHeroData>();
    private List<SocketHeroData> nowHerosList = new List<SocketHeroData>();

    public bool isSendSocketData()
    {
        // All five must hold: online, a player object, the in-game state, a living player and a
        // connected socket. getPlayerIsDead reports true when no player exists.
        return GameValues.Instance.OnNet && _player && TempNetData.Instance.gameState == GameState.E_Game_In_Game && !EnemyManager.Instance.getPlayerIsDead() && NetManager.Instance.netState == NetState.E_Connent_Success;
    }

    public void onUpdate(){
        if (isSendSocketData()){
            BattleNet.Instance.requestUpMove(TempNetData.Instance.entityId,_player.transform.position.x,_player.transform.position.z);
        }
    }

    public void onEnemysMove()
    {


        if (!isSendSocketData())
        {
            return ;
        }

        NetData netData = TempNetData.Instance.netData;
        if (netData == null || !netData._isSuccess)
        {
            return ;
        }

        long parseStartTime = 0;
        if (Debugger.ifShowGUI)
        {
            parseStartTime = NetUtil.GetTimeStamp();
        }
        // Only packets whose first two bytes match this fixed header are parsed; any other packet
        // is dropped.
        if (netData._byte[0] == 0x44 && netData._byte[1] == 0x61)
        {
            HerosList herosList = NetByteClassData.getHerosListNew(netData._byte, netData._byteLen);
            handleSocketData(herosList);
        }

        if (Debugger.ifShowGUI)
        {
            TempNetData.Instance.jsonTime = NetUtil.GetTimeStamp()-parseStartTime;
        }

        // Clearing the flag marks the packet as consumed, so a later call without a new packet
        // stops at the success check instead of handling it twice.
        TempNetData.Instance.netData._isSuccess = false;
    }

    private void handleSocketData(HerosList herosList)
    {
        // This is a one-shot report: the flag is cleared after the first packet arrives.
        if (TempNetData.Instance.isSendCheckProcess)
        {
            UmengUtils.m_builder.SendMessageByID(GAEventType.ChHECKPROCESS, "收到socket数据");
            Debugger.Log("ChHECKPROCESS----------  收到socket数据");
            TempNetData.Instance.isSendCheckProcess = false;
        }
        int code = herosList.codeData.code;
        // Code 0 is a normal update, 11 plays the player's death, and any other code is logged and
        // takes the player out through outPlayer.
        if (code == 0)
        {
            BattleManager.Instance.onUpdateHerosNew(herosList.heros);
            if (GameValues.Instance.isUpdateNetFood)
            {
                FoodsManager.Instance.onUpdateObjs(herosList.objs);
            }
            ArrowManager.Instance.updateSpike(herosList.spikes);
        }
        else if (code == 11)
        {
            EnemyManager.Instance.playPlayerDead();
        }
        else 
        {
            StringBuilder builder = new StringBuilder();
            builder.Append("Error_Socket_");
            builder.Append(code.ToString());
            builder.Append("     content == ");
            builder.Append(herosList.codeData.content);
            UmengUtils.m_builder.SendMessageByID(GAEventType.ERROENET, builder.ToString());
            Debugger.Log(builder.ToString());
            TestManager.Instance.showLog(builder.ToString());
            NetManager.Instance.outPlayer();
        }
    }

    /// <summary>
    /// currentReduce counts updates down to the next slot-machine check. The first check comes
    /// after 100 updates and later ones every 10. The count pauses while a machine is showing.
    /// </summary>
    private int reduce = 10;
    private int currentReduce = 100;

    private void onUpdateHerosNew(List<SocketHeroData> nowHerosList)
    {
        int nLength = nowHerosList.Count;
        bool isReceivePlayer = false;
        for (int i = 0; i < nLength;i++)
        {
            SocketHeroData moveData = nowHerosList[i];
            long entityId = moveData.entityId;
            if (TempNetData.Instance.entityId == entityId){
                EnemyManager.Instance.onPlayerUpdate(moveData);
                isReceivePlayer = true;
                TempNetData.Instance.myHero = moveData;
                TempNetData.Instance.topFightNum = moveData.topFightNum;
                // -1 marks an unset baseline, so the first update only records the server's count
                // and adds nothing.
                if (TempNetData.Instance.topFightStartNum == -1)
                {
                    TempNetData.Instance.topFightStartNum = moveData.topFightNum;
                }else {
                    if (TempNetData.Instance.topFightNum > TempNetData.Instance.topFightStartNum){
                        // Only the gain since the last counted update is added; the baseline then
                        // moves up to the new count.
                        UserDataManager.Instance.arenaData.arenaList[(int)AgeManager.Instance.arenaType].killonlineover +=  TempNetData.Instance.topFightNum - TempNetData.Instance.topFightStartNum;
                        TempNetData.Instance.topFightStartNum = TempNetData.Instance.topFightNum;
                        UserDataManager.Instance.SaveArenaData();
                    }
                }

                // The fightNum scheme matches: with a baseline of 4 and a new count of 6,
                // killonline gains 2 and the baseline moves to 6. A lower count adds nothing and
                // leaves the baseline in place, so kills count again only after the total passes
                // it.
                TempNetData.Instance.fightNum = moveData.fightNum;
                if (TempNetData.Instance.fightStartNum == -1)
                {
                    TempNetData.Instance.fightStartNum = moveData.fightNum;
                }else {
                    if (TempNetData.Instance.fightNum > TempNetData.Instance.fightStartNum){
                        UserDataManager.Instance.arenaData.arenaList[(int)AgeManager.Instance.arenaType].killonline +=  TempNetData.Instance.fightNum - TempNetData.Instance.fightStartNum;
                        TempNetData.Instance.fightStartNum = TempNetData.Instance.fightNum;
                        UserDataManager.Instance.SaveArenaData();
                    }
                }
                break;
            }
        }
        // If the own entity is missing from the list, the player is treated as dead.
        if (!isReceivePlayer)
        {
            EnemyManager.Instance.playPlayerDead();
        }

        if (!EnemyManager.Instance.isShowingMachine)
        {
            currentReduce--;
            if (currentReduce == 0)
            {
                currentReduce = reduce;
                if (EnemyManager.Instance.getIsShowSlotMachine())
                {
                    SkillManager.Instance.showSkill();
                }    
            }
        }
        

        // Enemies are updated last, with the whole list including the own hero.
        EnemyManager.Instance.onEnemyUpdate(nowHerosList);
    }
}
