/*
 * Mirrors a remote hero from server snapshots onto this object. check() must run first, because it
 * caches the SkillController, ArrowEvent, HPController and PlayerEvent siblings that every other
 * method calls into. Each onNetUpdate then moves the hero. While the hero is alive, it also
 * forwards movement, aiming, attacks, skills, name, max HP, buffs and babies to those components,
 * and it finishes by setting HP. Babies go to the shared BabyManager singleton.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyMove : MonoBehaviour
{

    public long entityId;
    /// <summary>
    /// Compared in onNetUpdate so that each distinct server skill timestamp triggers exactly one
    /// attack.
    /// </summary>
    public double lastSkillTime = 0;//上次技能时间
    public Vector3 lastPos = new Vector3();//上次位置
    private SkillController skillController;//技能控制器
    private ArrowEvent arrowEvent;
    private HPController hpController;//血量控制器
    /// <summary>
    /// Reused position buffer: y stays 1, so every synced hero sits at height 1 while the server's
    /// 2D point fills x and z.
    /// </summary>
    private Vector3 tempVec = new Vector3(0f, 1f, 0f);

    private EDirectionState direction;
    private Animator animator;

    public PlayerEvent playerEvent;

    /// <summary>
    /// Must precede init and onNetUpdate; lastPos is seeded with the current position and the
    /// Animator comes from a child named "pp".
    /// </summary>
    public void check()
    {
        onCheckTarget();
        lastPos = transform.position;
        animator = transform.Find("pp").GetComponent<Animator>();
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Only sets max HP, through the HPController cached by check().
    /// </summary>
    public void init(SocketHeroData hero)
    {
        hpController.setMaxHP(hero.hpMax);
    }

    /// <summary>
    /// 同步数据更新
    /// </summary>
    public void onNetUpdate(SocketHeroData moveData)
    {
        // Server point (x, y) maps to world (x, z); the position is applied even when the rest of
        // the update is skipped.
        tempVec.x = moveData.point.x;
        tempVec.z = moveData.point.y;
        transform.position = tempVec;
        // Without a PlayerEvent nothing else is applied, not even HP.
        if (playerEvent == null) { return; }

        if (moveData.hp > 0)
        {

            playerEvent.setIsMoving(moveData.moving == 1 ? true : false);

            if (moveData.skill != null)
            {
                arrowEvent.changeArrowAngle(moveData.skill.moveX, moveData.skill.moveY);
            }

            // A timestamp of zero means no attack. Example: timestamps 500, 500, 620 over three
            // updates give attacks on the first and third only.
            if (moveData.skill != null && moveData.skill.skillTime != 0 && lastSkillTime != moveData.skill.skillTime)
            {  //攻击
                arrowEvent.onNetAttack();
                lastSkillTime = moveData.skill.skillTime;
            }
            onCheckSkill(moveData.skillList);
            playerEvent.setName(moveData.nickName);

            hpController.setMaxHP(moveData.hpMax);
            hpController.UpdateHP();
            updateBuffs(moveData.buffs);//更新buff信息
            updateBabys(moveData.babys);
            playerEvent.updateNailAndBubble();
            playerEvent.updateWudi(moveData.eTime);
            skillController.updateLevel(moveData.level);

        }
        // Runs for dead heroes too, so an hp of 0 or less still reaches the HPController.
        hpController.setHP(moveData.hp);
    }

    public void onCheckSkill(List<int> skillList)
    {
        // A null or empty list leaves the learned skills untouched.
        if (skillList != null && skillList.Count > 0)//如果有技能列表就刷出技能
        {
            skillController.checkNewSkill(skillList);
        }
    }

    /// <summary>
    /// 检查变量依赖对象
    /// </summary>
    public void onCheckTarget()
    {
        skillController = transform.GetComponent<SkillController>();
        arrowEvent = transform.GetComponent<ArrowEvent>();
        hpController = transform.GetComponent<HPController>();
        playerEvent = transform.GetComponent<PlayerEvent>();
    }





    public void updateBuffs(List<Buff> buffs)
    {
        if (buffs != null && buffs.Count > 0)
        {
            int len = buffs.Count;
            for (int j = 0; j < len; j++)
            {
                Buff buff = buffs[j];
                // Server buff ids are cast to ESkillType. Both bodyguard ids give shuriken and
                // both shield ids give a shield, each lasting buff.time; any other id is ignored.
                ESkillType skillId = (ESkillType)buff.skillId;
                switch (skillId)
                {
                    case ESkillType.Get_Bodyguard://护盾
                    case ESkillType.Get_Bodyguard1:
                        playerEvent.getShuriken(buff.time);
                        break;
                    case ESkillType.Get_Shield://护盾
                    case ESkillType.Get_Shield1:
                        playerEvent.getShield(buff.time);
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
                // checkBaby is called first with the raw ids and position. updateBaby then
                // addresses the same baby by the id Utils.getBabyId builds from its own and its
                // owner's entity ids, passing velocity and attack data.
                Singleton<BabyManager>.Instance.checkBaby(newBaby.entityId, newBaby.skillId, newBaby.topEntityId, newBaby.point.x, newBaby.point.y);
                Singleton<BabyManager>.Instance.updateBaby(Utils.getBabyId(newBaby.entityId, newBaby.topEntityId), newBaby.point.x, newBaby.point.y, newBaby.point.vx, newBaby.point.vy,newBaby.atk.atkTime,newBaby.atk.angle);
            }
        }
    }
}
