/*
 * Applies server hero data to the local player. check() caches the HPController, SkillController
 * and PlayerEvent on this object and must run before the rest. init seeds skills, HP, level and
 * experience, buffs, babies and invulnerability once. onPlayerUpdate then refreshes the same state
 * on each update, except skills and max HP, with HP going through the HPController.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerMove : MonoBehaviour
{

    private HPController _playerHpController;
    private SkillController _playerSkillCtrl;
    public PlayerEvent _playerEvent;
    /// <summary>
    /// Last server level, compared with learned skills in getIsShowSlotMachine.
    /// </summary>
    public int _playerLevel;
    public List<int> _playSkillList;

    public void check()
    {
        checkTarget();
    }

    void Start()
    {
    }
    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Null lists are tolerated by updateBuffs and updateBabys, but skills go straight to
    /// checkNewSkill without that check.
    /// </summary>
    public void init(SocketHeroData hero)
    {
        _playerSkillCtrl.checkNewSkill(hero.skillList);
        _playerEvent.initHP(hero.hp, hero.hpMax);
        
        
        Singleton<LevelManager>.Instance.updateExp(hero.level, hero.exp);
        _playerLevel = hero.level;

        updateBuffs(hero.buffs);
        updateBabys(hero.babys);
        _playerEvent.updateNailAndBubble();
        _playerEvent.updateWudi(hero.eTime);


    }

    public bool getIsShowSlotMachine()
    {
        // The level is compared with the number of skills learned beyond the initial ones.
        // Example: level 3 with 4 learned and 2 initial gives 3 > 2, true; with 5 learned, 3 > 3
        // is false.
        return _playerLevel > (_playerSkillCtrl.m_learnSkillList.Count - _playerSkillCtrl.initSkillNumber);
    }

    /// <summary>
    /// ui更新
    /// </summary>
    /// <param name="enemyMoveData">数据</param>
    public void onPlayerUpdate(SocketHeroData enemyMoveData)
    {
        Singleton<LevelManager>.Instance.updateExp(enemyMoveData.level, enemyMoveData.exp);
        _playerLevel = enemyMoveData.level;
        updateBuffs(enemyMoveData.buffs);
        updateBabys(enemyMoveData.babys);
        _playerEvent.updateNailAndBubble();
       _playerEvent.updateWudi(enemyMoveData.eTime);//无敌
       _playerHpController.setHP(enemyMoveData.hp);


    }

    public void updateBuffs(List<Buff> buffs)
    {
        if (buffs != null && buffs.Count > 0)
        {
            int len = buffs.Count;
            for (int j = 0; j < len; j++)
            {
                Buff buff = buffs[j];
                // Both bodyguard ids give shuriken and both shield ids give a shield lasting
                // buff.time; other ids are ignored.
                ESkillType skillId = (ESkillType)buff.skillId;
                switch (skillId)
                {
                    case ESkillType.Get_Bodyguard://护盾
                    case ESkillType.Get_Bodyguard1:
                        _playerEvent.getShuriken(buff.time);
                        break;
                    case ESkillType.Get_Shield://护盾
                    case ESkillType.Get_Shield1:
                        _playerEvent.getShield(buff.time);
                        break;
                    default:
                        break;
                }
            }
        }
    }


    public void updateBabys(List<Baby> babys)
    {
        if (babys != null && babys.Count > 0)
        {
            int len = babys.Count;
            for (int j = 0; j < len; j++)
            {
                Baby newBaby = babys[j];
                // Only registers babies with BabyManager; position, velocity and attack updates
                // are not sent from here.
                Singleton<BabyManager>.Instance.checkBaby(newBaby.entityId, newBaby.skillId, newBaby.topEntityId, newBaby.point.x, newBaby.point.y);
            }
        }
    }



    public float getPlayerMaxHP()
    {
        return _playerHpController.getMaxHP();
    }

    public bool getIsMoving()
    {
        return _playerEvent.isMoving;
    }

    private void checkTarget()
    {
        _playerHpController = GetComponent<HPController>();
        _playerSkillCtrl = GetComponent<SkillController>();
        _playerEvent = GetComponent<PlayerEvent>();
    }




    /// <summary>
    /// 玩家死亡
    /// </summary>
    public void playDead()
    {
        _playerEvent.playFellGround();
    }

}
