/*
 * Drives one fired projectile or melee swing. It is configured through setPlayer, setArrowType,
 * setTrajectory and setState, in that order, as createCrossStay does. Update then moves it each
 * frame while state is Move, and the trigger callbacks resolve contacts. setPlayer copies the
 * owner's stats and skill types, and setArrowType rolls the crit and adjusts hit, force and laser
 * size from those stats. Update picks a per-type movement, applies the trajectory pattern and
 * scale curve, and ends the flight through onOverDistance once the travelled distance reaches the
 * range. handleTrigger turns a hit into damage, applying it directly offline or recording it in
 * TempNetData online, then plays sound and effects.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Arrow controller.
/// 飞行武器控制器
/// </summary>
public class ArrowController : MonoBehaviour{

    /// <summary>
    /// Only Move lets Update advance the arrow; Stand is set when it sticks in a wall, lands, or is
    /// spawned as a stationary fire bomb.
    /// </summary>
    private EArrowControl state;

    /// <summary>
    /// Selects the movement branch in Update and the wall and destroy rules; for non-baby arrows
    /// setPlayer overwrites it from the owner's PlayerEvent.
    /// </summary>
    public ESkillType arrowType; // 方法技能类型
    public ESkillType arrowImageType; // 方法技能类型
    /// <summary>
    /// Units per second along the local y axis; setArrowType scales it by 0.3 for circle bombs and
    /// 0.5 for boomerangs, and the orbit pattern also derives its turn rate from it.
    /// </summary>
    public float force; // 速度
    public float arrowScale= 1f; // 缩放
    private bool isBaby;
    /// <summary>
    /// Owner transform; while it is null, OnTriggerEnter returns before handling players or walls,
    /// and findAI skips every candidate.
    /// </summary>
    private Transform parentPlayer; // 父亲
    /// <summary>
    /// Cleared for spawned fire bombs so getCanDistroy keeps them alive after they touch a player.
    /// </summary>
    public bool m_destroy = true; // 是否销毁
    /// <summary>
    /// When false, wall contacts are ignored entirely, so no rebound, sticking or bomb stop
    /// happens.
    /// </summary>
    public bool m_wallDestroy = true; // 是否碰墙销毁
    private PlayerEvent m_playerEvent;
    private ArrowEvent m_arrowEvent;
    private SkillController m_skillCtrl;
    /// <summary>
    /// Overwritten in setPlayer with value2 of the Change_Cross skill when that skill is
    /// configured.
    /// </summary>
    float updateTime = 0.5f;
    /// <summary>
    /// boxSize holds the laser collider size saved in setArrowType; Update grows the collider's
    /// height from it for curving and folding lasers.
    /// </summary>
    private BoxCollider boxCollider;
    private Vector3 boxSize;
    /// <summary>
    /// Latch so onOverDistance and the bomb explosions run once, even though the end condition
    /// stays true on every later frame.
    /// </summary>
    private bool playDisable = false;
    /// <summary>
    /// Static, so the orbit-laser sprite is built once from its texture and then shared by every
    /// ArrowController.
    /// </summary>
    private static Sprite aroundSprite; // 绕圈图片

    /// <summary>
    /// Travelled range compared against distance; the boomerang counts it back down on its return
    /// leg, and updateScale reads it as progress along the flight.
    /// </summary>
    private float currentDistance = 0; // 当前距离
    /// <summary>
    /// Delay before onOverDistance turns the colliders off, so a fading arrow stops hitting shortly
    /// after its range ends.
    /// </summary>
    private float disableTime = 0.1f; // 消失时间

    public float hit; // 伤害
    public float distance; // 最大飞行距离
    public bool throughWall; // 穿墙
    public int reboundCount; // 反弹次数
    public float critRate; // 暴击率
    /// <summary>
    /// Fraction of dealt damage healed to the owner offline; 0.1 on an 18-point hit restores 1.8.
    /// </summary>
    public float vampireRatio; // 吸血比率

    public ESkillType autoType; // 连射缩小子弹
    public ESkillType trajectory; // 轨迹
    /// <summary>
    /// The pattern actually followed. It equals trajectory except for Trajectory_Random, which
    /// modifyTrajectory resolves to one concrete pattern per arrow. updateTrajectory reads this
    /// field, while the wall and laser checks read trajectory.
    /// </summary>
    private ESkillType tempTrajectory; // 轨迹
    public ESkillType scaleType; // 缩放
    private Transform target; // 跟踪目标
    /// <summary>
    /// Frame counter shared by several users: the sickle swing, BigArrow's first-frame scale
    /// capture, RotateBall, the laser timers and updateTrajectory all read or advance it. setPlayer
    /// resets it to zero.
    /// </summary>
    private int index = 0;

    /// <summary>
    /// currentTime marks when a stationary cross starts waiting, and stayTime is how long it waits
    /// before fading.
    /// </summary>
    private float currentTime; // 当前时间
    private float stayTime; // 停留时间

    /// <summary>
    /// Heading recorded by setState and again when findAI locks on; a tracking arrow stops steering
    /// once it has turned 30 degrees or more away from it.
    /// </summary>
    private float angleFirst;
    float trackMaxAngle = 30f; // 跟踪箭头时旋转最大角度

    private ETrackState trackState;
    /// <summary>
    /// Heading captured at the end of setPlayer; Fold and RightAngle set absolute headings as
    /// offsets from it rather than turning step by step.
    /// </summary>
    private float angleYInit;

    private bool isCrit;
    private Vector3 scaleInit;

    private EBoomerangState BRState;
    /// <summary>
    /// For cross bombs this ends up as the arrival time: Update overwrites it on every moving
    /// frame, so once the range is reached it holds the moment the bomb stopped.
    /// </summary>
    private float createTime;

    public bool isMelee;
    float hittedInterval = 0.2f;
    public bool crossStay; // 交叉驻点
    public ESkillType meleeType; // 近战类型

    /// <summary>
    /// Vertical step per frame for the circle bomb's arc, starting at 1 and reduced every moving
    /// frame in Update.
    /// </summary>
    float bombSpeedY=1; // y轴速度

    // -----------------------------------------------
    // private function
    // -----------------------------------------------
    public void OnTriggerEnter(Collider other){
        // Resolves a first contact. Filters run in order: null, BlankGround and Baby objects and
        // radial arrows are ignored, then an enemy Dun is handled before the owner check, then
        // players are damaged and walls reflect, stop or pass the arrow.
        if( other == null){
            return;
        }
        if( other.transform.tag == "BlankGround"){
            return;
        }
        if( other.transform.tag == "Baby"){
            return;
        }
        // Radial arrows never damage on entry; OnTriggerStay applies their hits.
        if( arrowType == ESkillType.Change_Radial){
            // 探路针
            return;
        }

        // 遇到钉子墙
        if( other.transform.tag == "Dun" && other.transform.parent.parent != parentPlayer){
            if( arrowType == ESkillType.Change_Boomerang){
                parentPlayer.GetComponent<ArrowEvent>().enabled();
            }
            if( getCanDistroy()){
                Destroy(gameObject);
            }
            return;
        }
        if( other.transform.tag == "Background"){
            return;
        }
        if( !parentPlayer){
            return;
        }

        if( other.transform.tag == "Player"){
            if( other.transform == parentPlayer){
                return;
            }
            // These melee types deal damage only through OnTriggerStay.
            if( meleeType == ESkillType.Melee_Fire || meleeType == ESkillType.Melee_LightSaber){
                return;
            }
            handleTrigger(other);
            if( getCanDistroy()){
                Destroy(gameObject);
            }
        }
        // 遇到墙壁
        else if( other.transform.tag == "Wall" || other.transform.tag == "Walls"){
            // Any of these exits lets the arrow pass through the wall: wall destruction turned
            // off, melee, orbiting, the through-wall stat, or a laser.
            if( !m_wallDestroy){
                return;
            }
            if( isMelee){
                return;
            }
            if( trajectory == ESkillType.Trajectory_Around){
                return;
            }
            if( throughWall){
                return;
            }
            if( arrowType == ESkillType.Change_LaserCannon){
                return;
            }
            if( arrowType == ESkillType.Change_Boomerang){
                // An outbound boomerang turns back at the wall; the backward leg counts
                // currentDistance down from where it hit, so it returns the same distance it had
                // travelled.
                if( BRState == EBoomerangState.Forward){
                    transform.localRotation = Quaternion.Euler(new Vector3(transform.localEulerAngles.x, 
                        transform.localEulerAngles.y - 180, 
                        transform.localEulerAngles.z));
                    BRState = EBoomerangState.Backward;
                }
                return;
            }
            if( arrowType == ESkillType.Change_BombCircle || arrowType == ESkillType.Change_Bomb8 || arrowType == ESkillType.Change_BombCross){
                // Setting the count just under the range lets the next Update frame add one step
                // and cross distance, so the bomb detonates at the wall instead of passing it.
                currentDistance = distance-0.01f;
                return;
            }
            if( getCanRebound()){
                // The new yaw 360-(a-2b) mirrors the arrow's heading a about the wall's z angle b:
                // a=30 with b=0 gives 330, and with b=90 gives 510, which Euler wraps to 150.
                float a = transform.localEulerAngles.y;
                float b = other.transform.localEulerAngles.z;
                transform.localRotation = Quaternion.Euler(new Vector3(transform.eulerAngles.x, 
                    360- (a-2*b), 
                    transform.eulerAngles.z));
                // Each bounce uses up one count, scales the remaining range by value1 of current
                // skill 16, and the distance count restarts from zero. Bounces therefore compound:
                // with value1 = 0.5, a range of 10 becomes 5 and then 2.5.
                distance *= parentPlayer.GetComponent<SkillController>().m_currentSkillList[(int)ESkillType.Special_ReboundWall].value1;
                currentDistance = 0;
                reboundCount--;
            }
            // 其他
            else{
                // A fireball that cannot rebound explodes instead of sticking.
                if( arrowType == ESkillType.Change_FireBall){
                    fireballBomb();
                    return;
                }
                // Sticking: the arrow stops, moves 0.2 into the wall along its flight axis, swaps
                // to its resting image and stops spinning. Its colliders are turned off so it
                // cannot hit anything more, and onHitWall fades it 0.5 s later.
                state = EArrowControl.Stand;
                transform.Translate(new Vector3(0,1,0) * 0.2f);

                Singleton<AudioManager>.Instance.playSound("arrowwall",transform,0.5f);

                arrowNormalChange();

                rotateState(false);

                if( GetComponent<BoxCollider>()){
                    GetComponent<BoxCollider>().enabled = false;
                }
                if( GetComponent<SphereCollider>()){
                    GetComponent<SphereCollider>().enabled = false;
                }
                Invoke("onHitWall",0.5f);
            }
        }
    }
    private void OnTriggerStay(Collider other){
        // Continuous contact damage is limited to radial arrows, light-saber and fire melee, and
        // crosses. Each overlapping frame calls handleTrigger only while the target's getCanHitted
        // returns true.
        if( arrowType != ESkillType.Change_Radial && 
            meleeType != ESkillType.Melee_LightSaber && 
            meleeType != ESkillType.Melee_Fire && 
            arrowType != ESkillType.Change_Cross){
            return;
        }
        if( other != null && other.transform.tag == "Background"){
            return;
        }
        if( other != null && other.transform.tag == "Player"){
            if( other == null || other.transform == parentPlayer){
                return;
            }
            if( other.transform.GetComponent<PlayerEvent>().getCanHitted()){
                handleTrigger(other);    
            }
        }
    }
    private void OnTriggerExit(Collider other){
    }
    private void arrowNormalChange(){
        // For Normal, Sniper and Track arrows, shows the child named arrow and hides arrow1 when
        // both exist; this runs when the arrow sticks in a wall or lands.
        if( arrowType == ESkillType.Change_Normal ||
            arrowType == ESkillType.Change_Sniper ||
            arrowType == ESkillType.Change_Track){
            Transform a = transform.FindChild("arrow");
            Transform b = transform.FindChild("arrow1");
            if( a != null && b != null){
                a.gameObject.SetActive(true);
                b.gameObject.SetActive(false);
            }
        }
    }
    private void handleTrigger(Collider other){
        // Applies one hit to the target. Damage is the larger of hit minus defence and 1,
        // multiplied by the target's hitted factor: hit 20, defence 5 and hitted 1.2 give 18,
        // while hit 3 against defence 5 still gives 1.2.
        PlayerEffect.Hitted(other.transform);

        float repel = 0;

        // 击退
        if( parentPlayer){
            repel = parentPlayer.GetComponent<PlayerEvent>().repel;
        }
        // Radial arrows, and normal arrows shown with the cross image, never knock the target
        // back.
        if( arrowType == ESkillType.Change_Radial){
            repel = 0;
        }
        if( arrowType == ESkillType.Change_Normal && arrowImageType == ESkillType.Change_Cross){
            repel = 0;
        }
        other.transform.GetComponent<PlayerEvent>().Hitted(transform.eulerAngles,repel);

        // 新手教程
        if( Singleton<UserDataManager>.Instance.getIsFirstGame()){
            other.transform.GetComponent<PlayerEvent>().playFellGround();

            Singleton<GuideManager>.Instance.shootOver();
            return;
        }
        // 普通
        else{
            float defence = other.transform.GetComponent<PlayerEvent>().defence;
            float realHit = hit - defence;
            if( realHit < 1){
                realHit = 1;
            }
            realHit *= other.transform.GetComponent<PlayerEvent>().hitted;

            other.transform.GetComponent<PlayerEvent>().setLastHitAngle(transform.eulerAngles);
            // 单机
            if( !Singleton<GameValues>.Instance.OnNet){
                if( !other.transform.GetComponent<PlayerEvent>().getIsWudi()){
                    bool isKilled = other.transform.GetComponent<HPController>().reduceHP(realHit);
                    // 死亡结算
                    if(isKilled){
                        // Kills by a player-type owner raise offline counters. Kills of a target
                        // whose level exceeds the local player's, and kills within 300 s of
                        // entering the game, are also counted separately. Experience is 10 times
                        // the victim's level, so a level-4 victim gives 40.
                        if(parentPlayer && m_playerEvent && m_playerEvent.playerType == EPlayerType.ePlayer){
							Singleton<ConditionManager>.Instance.offLineBeatNum++;
							Singleton<UserDataManager>.Instance.arenaData.arenaList[(int)Singleton<AgeManager>.Instance.arenaType].killoffline ++;

							if( other.transform.GetComponent<SkillController>().level > Singleton<LevelManager>.Instance.getLevel()){
								Singleton<UserDataManager>.Instance.arenaData.arenaList[(int)Singleton<AgeManager>.Instance.arenaType].killofflineover ++;
								Singleton<ConditionManager>.Instance.offLineAboveMeBeatNum++;
							}

							if( Time.time - Singleton<GameValues>.Instance.enterGameTime < 300){
								Singleton<ConditionManager>.Instance.offNSBeatNum ++;
							}

                            Singleton<LevelManager>.Instance.addExp(10 * other.transform.GetComponent<SkillController>().level);
                        }else if(other.transform.gameObject != Singleton<GameValues>.Instance.player){
                            int lvl = other.transform.GetComponent<SkillController>().level;
                            if(parentPlayer){
								parentPlayer.GetComponent<SkillController>().totalCount += lvl * 100;
							}
                        }
                    }
                }
                // Life steal and reflected damage reach the owner after every offline hit,
                // including hits on a getIsWudi target.
                if( parentPlayer){
                    parentPlayer.GetComponent<HPController>().addHP(realHit * vampireRatio);
                }
                if( parentPlayer){
                    parentPlayer.GetComponent<HPController>().reduceHP(realHit * other.transform.GetComponent<PlayerEvent>().reboundHitRatio);
                }
            }
            // 联网对战
            else{
                // 我是攻击者
                if( parentPlayer == null && other.GetComponent<PlayerEvent>().playerType == EPlayerType.ePlayer){
                    if( !other.GetComponent<PlayerEvent>().getIsWudi()){
                        Singleton<TempNetData>.Instance.myHurt = -realHit;
                    }
                }
                // 我是挨打者
                else if( m_playerEvent && m_playerEvent.playerType == EPlayerType.ePlayer && !other.GetComponent<PlayerEvent>().getIsWudi()){
                    Singleton<TempNetData>.Instance.myHurt += -realHit * other.transform.GetComponent<PlayerEvent>().reboundHitRatio + realHit*vampireRatio;

                    float enemyHurt = -realHit;
                    Singleton<TempNetData>.Instance.enemyHurt += enemyHurt;

                    Singleton<TempNetData>.Instance.enemyId = other.transform.GetComponent<EnemyMove>().entityId;
                }
            }
        }


        // Arena data is saved after every hit outside the tutorial.
        Singleton<UserDataManager>.Instance.SaveArenaData();
  
        // 播放音效
        int index = Random.Range(1,4);
        // 自己打到别人
        if( m_playerEvent && m_playerEvent.playerType == EPlayerType.ePlayer){
            Singleton<AudioManager>.Instance.playSound("hitother"+index,other.transform,5);
        }else{
            Singleton<AudioManager>.Instance.playSound("hitother"+index,other.transform,1);
        }

        // 暴击
        if( isCrit){
            other.transform.GetComponent<PlayerEvent>().CritAnimation();
        }
        // 相机震动
        if( (m_playerEvent && m_playerEvent.playerType == EPlayerType.ePlayer) || other.GetComponent<PlayerEvent>().playerType == EPlayerType.ePlayer){
            Singleton<GameValues>.Instance.cameraShakeAni.Play("CamShake");
        }

        // 吸血
        if( vampireRatio > 0){
            PlayerEffect.Vampire(parentPlayer);
        }
        // A fireball explodes on hitting a player, and fireballBomb destroys this object.
        if( arrowType == ESkillType.Change_FireBall){
            fireballBomb();
        }
    }
    // 可反弹
    private bool getCanRebound(){
        if( arrowType == ESkillType.Change_LaserCannon){
            return false;
        }
        if( arrowType == ESkillType.Change_Radial){
            return false;
        }
        // Each successful wall bounce depends on reboundCount being positive. The bounce itself
        // consumes a count.
        if( reboundCount <= 0){
            return false;
        }
        return true;
    }
    // 可销毁
    private bool getCanDistroy(){
        // Types that survive contact: lasers, boomerangs, the three bombs, crosses and sickles,
        // any melee swing, and arrows with m_destroy cleared.
        if( arrowType == ESkillType.Change_LaserCannon){
            return false;
        }
        if( arrowType == ESkillType.Change_Boomerang){
            return false;
        }
        if( arrowType == ESkillType.Change_BombCircle){
            return false;
        }
        if( arrowType == ESkillType.Change_Bomb8){
            return false;
        }
        if( arrowType == ESkillType.Change_BombCross){
            return false;
        }
        if( arrowType == ESkillType.Change_Cross){
            return false;
        }
        if( arrowType == ESkillType.Melee_Sickle){
            return false;
        }
        if(isMelee){
            return false;
        }
        if(!m_destroy){
            return false;
        }
        return true;
    }
    private void onHitWall(){
        // Runs 0.5 s after the arrow sticks in a wall. It fades the image out over 1 s and
        // destroys the object when the tween finishes.
        if( arrowType == ESkillType.Change_Boomerang){
            parentPlayer.GetComponent<ArrowEvent>().enabled();
        }
        TweenAlpha tweenAlpha = getTweenAlpha();
        tweenAlpha.from = 1;
        tweenAlpha.to = 0;
        tweenAlpha.delay = 0;
        tweenAlpha.duration = 1;
        tweenAlpha.PlayForward();
        EventDelegate.Add(tweenAlpha.onFinished,onFinish);
    }
    private bool isCanShake(){
        // Only Normal, Sniper and Track arrows land with the ground animation; all other types
        // fade out when their range runs out.
        bool a = false;
        if( arrowType == ESkillType.Change_Normal){
            a = true;
        }
        if( arrowType == ESkillType.Change_Sniper){
            a = true;
        }
        if( arrowType == ESkillType.Change_Track){
            a = true;
        }
        return a;
    }
    private void playShakeArrow(){
        state = EArrowControl.Stand;
        // An orbiting arrow is moved under ArrowObjects so it stops following the owner. The
        // landing animation and the dilie child are shown and the arrow sinks through
        // arrowFellGround. The object is destroyed 0.3 s later whether or not an Animation was
        // found.
        if( trajectory == ESkillType.Trajectory_Around){
            transform.parent = Singleton<GameValues>.Instance.ArrowObjects.transform;
        }
        Singleton<AudioManager>.Instance.playSound("arrowground",transform,0.5f);
        arrowNormalChange();
        Animation a = GetComponentInChildren<Animation>();
        if( a){
            a.enabled = true;
            a.Play();

            Transform c = a.transform.Find("dilie");
            if( c){
                c.gameObject.SetActive(true);
            }

            StartCoroutine("arrowFellGround");
        }
        Invoke("onFinish",0.3f);
    }
    IEnumerator arrowFellGround(){
        // Lowers the arrow in three steps, each a third of its height above 0.3. From y 1.5 each
        // step drops 0.4, ending near 0.3 apart from the small Translate nudges.
        float dis = transform.localPosition.y - 0.3f;
        for( int i=0;i<3;i++){
            transform.Translate(new Vector3(0,1,0)*Time.deltaTime*1);
            transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y - dis/3, transform.localPosition.z);
            yield return new WaitForSeconds(Time.deltaTime);
        }
    }
    private void onOverDistance(){
        // Called when the range or a type's timer runs out. Fireballs explode, non-landing types
        // fade for 0.2 s then destroy, and their colliders go off after 0.1 s so the fading image
        // cannot hit.
        if( arrowType == ESkillType.Change_FireBall){
            fireballBomb();
            return;
        }
        if( !isCanShake()){
            TweenAlpha tweenAlpha = getTweenAlpha();
            tweenAlpha.from = 1;
            tweenAlpha.to = 0;
            tweenAlpha.delay = 0;
            tweenAlpha.duration = 0.2f;
            tweenAlpha.PlayForward();
            EventDelegate.Add(tweenAlpha.onFinished,onFinish);

            Invoke("disable",disableTime);
        }else{
            playShakeArrow();
        }
    }
    private void fireballBomb(){
        // Acts only while moving, so a stuck or already exploded fireball spawns nothing. The
        // blast is a separate standing ArrowController at height 1 that survives contact and
        // carries 38% of this hit. Since setArrowType already cut the fireball's hit to 65%, a
        // base of 100 gives 65 on impact and 24.7 for the blast.
        if( arrowType == ESkillType.Change_FireBall &&
            state == EArrowControl.Move){
            GameObject obj = Instantiate(Resources.Load("Effect/firebomb")) as GameObject;
            obj.transform.parent = Singleton<GameValues>.Instance.ArrowObjects.transform;
            obj.transform.position = new Vector3(transform.position.x,1,transform.position.z);
            ArrowController con = obj.GetComponent<ArrowController>();
            con.hit = hit * 0.38f;
            con.m_destroy = false;
            con.setPlayer(parentPlayer);
            con.setState(EArrowControl.Stand);
            Destroy(gameObject);
        }
    }
    private TweenAlpha getTweenAlpha(){
        // Adds a new TweenAlpha on every call, to the arrow child if one exists and otherwise to
        // this object.
        TweenAlpha tweenAlpha;
        if(transform.Find("arrow") == null){
            tweenAlpha = gameObject.AddComponent<TweenAlpha>();
        }else{
            tweenAlpha = transform.Find("arrow").gameObject.AddComponent<TweenAlpha>();
        }
        return tweenAlpha;
    }
    private void onFinish(){
        Destroy(gameObject);
    }
    private void disable(){
        BoxCollider c = GetComponent<BoxCollider>();
        if( c){
            c.enabled = false;
        }

        // GetComponentsInChildren also returns this object's own BoxCollider, so the loop covers
        // the first lookup as well.
        BoxCollider[] arr =  GetComponentsInChildren<BoxCollider>();
        foreach( BoxCollider tmp in arr){
            tmp.enabled = false;
        }
    }
    void Start () {
        // Starting time for the cross bomb timer, which Update refreshes while the bomb is still
        // moving.
        createTime = Time.time;
    }
    void Update () {
        // Runs only in Move. Each frame the type branch moves the arrow, then updateTrajectory and
        // updateScale run. For types that leave isCanUpdateDistance set, the distance counter ends
        // the flight once through onOverDistance.
        bool isCanUpdateDistance = true;
        if( state == EArrowControl.Move){
            // 近战武器
            if( meleeType == ESkillType.Melee_Sickle){
                index++;
                if( index < 10){
                    transform.RotateAround(parentPlayer.position,Vector3.up,18);
                }else if( index == 10){
                    onOverDistance();
                    playDisable = true;
                }
                return;
            }



            switch( arrowType){
            case ESkillType.Change_Normal:
                if(trajectory != ESkillType.Trajectory_Around){
                    transform.Translate( new Vector3(0,1,0) * Time.deltaTime*force);
                }
                break;
            case ESkillType.Change_BigArrow:
                if(trajectory != ESkillType.Trajectory_Around){
                    transform.Translate( new Vector3(0,1,0) * Time.deltaTime*force);
                }
                // Grows 5% per frame and caps at twice its first-frame scale. 1.05 to the 15th
                // power passes 2, so the cap applies from the 15th frame. updateScale runs
                // afterwards and overrides this whenever a scale type is set.
                if( index == 0){
                    scaleInit = transform.localScale;
                }
                index++;
                transform.localScale *= 1.05f;
                float bigArrowMaxScale = 2f;
                if( transform.localScale.x / scaleInit.x > bigArrowMaxScale){
                    transform.localScale = scaleInit * bigArrowMaxScale;
                }
                break;
            case ESkillType.Change_RotateBall:
                if(trajectory != ESkillType.Trajectory_Around){
                    transform.Translate( new Vector3(0,1,0) * Time.deltaTime*force);
                }

                // Wobbles 6 degrees per frame: 5 frames left (-30), 10 right (+60), 5 left (-30),
                // then one frame resets the counter. The heading returns to its start every 21
                // frames.
                float angleUnit = 6;
                if( index < 5){
                    transform.localRotation = Quaternion.Euler(transform.eulerAngles.x,transform.eulerAngles.y-angleUnit,transform.eulerAngles.z);
                    index++;
                }else if( index < 15){
                    transform.localRotation = Quaternion.Euler(transform.eulerAngles.x,transform.eulerAngles.y+angleUnit,transform.eulerAngles.z);
                    index++;
                }else if( index < 20){
                    transform.localRotation = Quaternion.Euler(transform.eulerAngles.x,transform.eulerAngles.y-angleUnit,transform.eulerAngles.z);
                    index++;
                }else{
                    index = 0;
                }
                break;
            case ESkillType.Change_Radial:
                // A radial arrow does not move. On its first frame it turns its arrow child to its
                // own yaw, and currentDistance grows to distance and stays there for updateScale.
                // This branch never calls onOverDistance.
                if( index == 0){
                    if( transform.Find("arrow")){
                        transform.Find("arrow").localRotation = Quaternion.Euler(new Vector3(0,0,transform.eulerAngles.y));
                    }
                }
                index ++;

                currentDistance += Time.deltaTime*force;
                if( currentDistance > distance){
                    currentDistance = distance;
                }
                isCanUpdateDistance = false;
                break;
            case ESkillType.Change_Track:   // 追踪
                // The arrow flies straight until a target is locked, or once that target leaves
                // the AIManager list. While locked, it eases toward the target's heading with a
                // lerp factor of 5 per second, but only while still within 30 degrees of
                // angleFirst.
                findAI();
                if( target == null || !Singleton<AIManager>.Instance.isInAllList(target.gameObject)){
                }else{
                    // 可转向
                    if( trackState == ETrackState.Yes){
                        if( Mathf.Abs(Mathf.DeltaAngle(transform.eulerAngles.y, angleFirst)) < trackMaxAngle){
                            float angle = getAngle(target.localPosition.x - transform.localPosition.x, target.localPosition.z - transform.localPosition.z);
                            Vector3 eulerAngles = new Vector3(90,angle,0);
                            transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(eulerAngles), 5*Time.deltaTime);
                        }
                    }
                }

                if(trajectory != ESkillType.Trajectory_Around){
                    transform.Translate( new Vector3(0,1,0) * Time.deltaTime*force);
                }
                break;
            case ESkillType.Change_LaserCannon:
                isCanUpdateDistance = false;
                index++;
                // Curving and folding lasers advance the counter twice per frame. The collider's
                // height therefore reaches boxSize in 10 frames (2/20, 4/20 up to 20/20), with its
                // centre at half height so it extends outward from the origin; at 20 the beam
                // ends.
                if( trajectory == ESkillType.Trajectory_CurveSmall || 
                    trajectory == ESkillType.Trajectory_Fold){
                    index ++;
                    boxCollider.size = new Vector3(boxSize.x, boxSize.y*index/20, boxSize.z);
                    boxCollider.center = new Vector3(0,boxCollider.size.y/2,0);
                    if( index == 20){
                        onOverDistance();
                        playDisable = true;
                    }
                }else if( trajectory == ESkillType.Trajectory_Around){
                    isCanUpdateDistance = true;
                }else{
                    if( index == 10){
                        onOverDistance();
                        playDisable = true;
                    }
                }
                break;
            case ESkillType.Change_Boomerang:
                // Moves at force in both directions. Outbound, the travelled distance counts up to
                // the range, then the heading turns 180 degrees. Inbound it counts down, and at
                // zero the owner's ArrowEvent is notified and the object destroyed.
                transform.Translate( new Vector3(0,1,0) * Time.deltaTime*force);
                if( BRState == EBoomerangState.Forward){
                    currentDistance += Time.deltaTime*force;
                    if( currentDistance >= distance){
                        transform.localRotation = Quaternion.Euler(new Vector3(transform.localEulerAngles.x, 
                                                                            transform.localEulerAngles.y - 180, 
                                                                            transform.localEulerAngles.z));
                        BRState = EBoomerangState.Backward;
                    }
                }
                if( BRState == EBoomerangState.Backward){
                    currentDistance -= Time.deltaTime*force;
                    if( currentDistance <= 0){
                        if( parentPlayer != null){
                            parentPlayer.GetComponent<ArrowEvent>().enabled();
                        }
                        Destroy(gameObject);
                    }
                }
                isCanUpdateDistance = false;
                break;
            case ESkillType.Change_BombCircle:
                // On the first frame the bomb child is turned to the arrow's yaw so the model
                // faces its flight direction.
                if( currentDistance == 0){
                    Transform b = transform.Find("bomb");
                    if(b){
                        b.localRotation = Quaternion.Euler(new Vector3(0,0,transform.eulerAngles.y));
                    }
                }
                // On reaching range the bomb explodes once: it hides the bomb model, spawns the
                // blast as a child and removes itself 1.3 s later through AutoDestroy.
                if( currentDistance >= distance){
                    // 1.3s后爆炸
                    bool isArriveTime = true;
                    if(isArriveTime){
                        if(!playDisable){
                            playDisable = true;

                            Transform tr = transform.Find("bomb");
                            if( tr != null){
                                tr.gameObject.SetActive(false);
                            }

                            GameObject obj = Instantiate(Resources.Load("Effect/bombbom")) as GameObject;
                            obj.transform.parent = transform;
                            obj.transform.localPosition = Vector3.zero;
                            obj.transform.localScale = Vector3.one;
							AutoDestroy auto = gameObject.AddComponent<AutoDestroy>();
							auto.destroyTime = 1.3f;
                        }
                    }
                }else{
                    createTime = Time.time;
                    transform.Translate( new Vector3(0,1,0) * Time.deltaTime*force);
                    currentDistance += Time.deltaTime*force;

                    Transform tr1 = transform.Find("bomb");
                    if( tr1){
                        tr1.Rotate(23,0,0);
                    }

                    // Arc: bombSpeedY starts at 1 and drops each frame by dt*force/distance*2.13,
                    // which totals 2.13 over the whole flight. The vertical step thus goes from +1
                    // to about -1.13, and the height is kept at 1 or above.
                    transform.localPosition = new Vector3(transform.localPosition.x, 
                                                          Mathf.Max(transform.localPosition.y+bombSpeedY,1),
                                                          transform.localPosition.z);
                    bombSpeedY -= Time.deltaTime*force/distance*2.13f;
                }
                isCanUpdateDistance = false;
                break;
            case ESkillType.Change_Bomb8:
                break;
            case ESkillType.Change_BombCross:
                if( currentDistance == 0){
                    Transform b = transform.Find("bomb");
                    if(b){
                        b.localRotation = Quaternion.Euler(new Vector3(0,0,transform.eulerAngles.y));
                    }
                }
                // Waits value1 seconds of the Change_BombCross skill after arrival before the
                // blast, counted from createTime.
                if( currentDistance >= distance){
                    // 1.3s后爆炸
                    bool isArriveTime = Time.time - createTime > Singleton<SkillManager>.Instance.m_SkillList[(int)ESkillType.Change_BombCross].value1;
                    if(isArriveTime){
                        if(!playDisable){
                            playDisable = true;
                            GameObject obj = Instantiate(Resources.Load("Effect/crossbomb")) as GameObject;
                            obj.transform.parent = transform;
                            obj.transform.position = transform.position;
                            obj.transform.localScale = Vector3.one * 1f;
                            obj.transform.name = "bomb_cross";
                            AutoDestroy auto = gameObject.AddComponent<AutoDestroy>();
                            auto.destroyTime = 1.3f;

                            Transform tr = transform.Find("bomb");
                            if( tr){
                                tr.gameObject.SetActive(false);
                            }
                        }
                    }
                }else{
                    createTime = Time.time;
                    transform.Translate( new Vector3(0,1,0) * Time.deltaTime*force);
                    currentDistance += Time.deltaTime*force;
                }
                isCanUpdateDistance = false;
                break;
            case ESkillType.Change_Cross:
                // A stationary cross keeps counting currentDistance up to distance without moving.
                // It starts its timer on its first frame and fades through onOverDistance after
                // stayTime.
                if( crossStay){
                    currentDistance += Time.deltaTime*force;
                    if( currentDistance >= distance){
                        currentDistance = distance;
                    }
                    if( currentTime == 0){
                        currentTime = Time.time;
                    }
                    if( Time.time - currentTime > stayTime){
                        if( !playDisable){
                            playDisable = true;
                            onOverDistance();
                        }
                    }
                }else{
                    // A thrown cross flies to half its range and is then replaced. Online, a
                    // player-owned cross reports its position to ArrowManager; otherwise
                    // createCrossStay spawns a stationary copy. Either way this object is
                    // destroyed.
                    if(trajectory != ESkillType.Trajectory_Around){
                        transform.Translate( new Vector3(0,1,0) * Time.deltaTime*force);
                    }

                    currentDistance += Time.deltaTime*force;
                    currentTime = Time.time;
                    if( currentDistance >= distance / 2.0f){
                        if( m_playerEvent.playerType == EPlayerType.ePlayer && Singleton<GameValues>.Instance.OnNet && Singleton<GameValues>.Instance.isUpdateNetNail){
                            Singleton<ArrowManager>.Instance.uploadJson(transform.localPosition.x,transform.localPosition.z,hit,ESkillType.Change_Cross);
                        }else{
                            createCrossStay();
                        }
                        Destroy(gameObject);
                    }
                }
                isCanUpdateDistance = false;
                break;
            default:
                if(trajectory != ESkillType.Trajectory_Around){
                    transform.Translate( new Vector3(0,1,0) * Time.deltaTime*force);
                }
                break;
            }
            updateTrajectory();
            updateScale();
            // 更新距离
            if( isCanUpdateDistance){
                currentDistance += Time.deltaTime*force;
                if( currentDistance >= distance){
                    if(!playDisable){
                        onOverDistance();
                        playDisable = true;   
                    }
                }
            }
        }
    }

    private void createCrossStay(){
        // The copy gets this arrow's distance and half-spent currentDistance, and its hit comes
        // from value3 of the Change_Cross skill, or 10 without it. setPlayer runs before
        // setArrowType so the crit roll sees the owner's critRate and multiplies the hit already
        // set; setState comes last.
        GameObject obj = Instantiate(Resources.Load("prefab/arrowImage/arrow_cross")) as GameObject;
        obj.transform.position = transform.position;
        obj.transform.localScale = scaleInit;
        obj.transform.localRotation = transform.localRotation;
        obj.transform.name = "cross_stay";
        ArrowController con = obj.transform.GetComponent<ArrowController>();
        if( Singleton<SkillManager>.Instance.m_SkillList.ContainsKey((int)ESkillType.Change_Cross)){
            con.hit = Singleton<SkillManager>.Instance.m_SkillList[(int)ESkillType.Change_Cross].value3;
        }else{
            con.hit = 10;
        }
        con.distance = distance;
        con.currentDistance = currentDistance;
        con.crossStay = true;
        con.setForce(force);
        con.setPlayer(parentPlayer);
        obj.transform.parent = Singleton<GameValues>.Instance.ArrowObjects.transform;
        con.setArrowType(ESkillType.Change_Cross);
        con.setTrajectory(ESkillType.TYPE_END);
        con.setState(EArrowControl.Move);
    }
    public void setState(EArrowControl _state){
        // The current heading becomes angleFirst, which bounds how far a tracking arrow may turn.
        state = _state;

		angleFirst = transform.eulerAngles.y;
    }
    public void setForce(float _force){
        force = _force;
    }
    public void setDistance(float _distance){
        distance = _distance;
    }
    public void setPlayer(Transform player, bool _isBaby = false){
        // Binds the arrow to its owner and copies the owner's stats; a null owner returns right
        // after being stored. Non-baby arrows also take their scale, arrow, melee and auto types
        // from the owner, and their trajectory unless they are circle bombs. Baby arrows keep the
        // types already set.
        parentPlayer = player;
        if(!parentPlayer){
            return;
        }
        m_playerEvent = parentPlayer.GetComponent<PlayerEvent>();
        m_arrowEvent = parentPlayer.GetComponent<ArrowEvent>();
        m_skillCtrl = parentPlayer.GetComponent<SkillController>();
        isBaby = _isBaby;
        // scaleInit is taken before arrowScale is applied; the scale modes multiply it by
        // arrowScale again.
        scaleInit = transform.localScale;
        if( !isBaby){
            scaleType = m_arrowEvent.scaleType;
            arrowType = m_playerEvent.arrowType;
            meleeType = m_arrowEvent.meleeType;
            updateAutoType();
            if( arrowType != ESkillType.Change_BombCircle){
                modifyTrajectory(m_arrowEvent.trajectory);
            }
            if( arrowType == ESkillType.Change_Cross){
                // A cross reads its stationary wait from value1 of the Change_Cross skill; without
                // that skill the wait stays at zero.
                if( Singleton<SkillManager>.Instance.m_SkillList.ContainsKey((int)ESkillType.Change_Cross)){
                    stayTime = Singleton<SkillManager>.Instance.m_SkillList[(int)ESkillType.Change_Cross].value1;
                    updateTime = Singleton<SkillManager>.Instance.m_SkillList[(int)ESkillType.Change_Cross].value2; 
                }
            }
        }
        // Taken after modifyTrajectory, so for an orbiting arrow it includes the extra 90 degrees.
        angleYInit = transform.eulerAngles.y;
        throughWall = m_playerEvent.arrowThroughWall;
        reboundCount = m_playerEvent.reboundCount;
        critRate = m_playerEvent.critRate;
        vampireRatio = m_playerEvent.vampireRatio;
        arrowScale = m_playerEvent.arrowScale;
        // Enlarges the arrow by the owner's arrowScale; 1.5 turns a 1-unit arrow into 1.5.
        transform.localScale *= arrowScale;
        index = 0;
    }
    private void rotateState(bool _state){
        // Starts or stops the child spin animation, for Shuriken, Sickle, Cross and Dumbbell only.
        if( arrowType == ESkillType.Change_Shuriken ||
            arrowType == ESkillType.Change_Sickle ||
            arrowType == ESkillType.Change_Cross ||
            arrowType == ESkillType.Change_Dumbbell ){
            Animation a = transform.GetComponentInChildren<Animation>();
            if(a){
                if(_state){
                    a.Play();
                }else{
                    a.Stop();
                }
            }
        }
    }
    // 暴击动画
    private void critAnimation(){
        // Adds a looping 0.2 s tint from white toward dark red to every sprite. The curve rises
        // from 0 to 1 and back, so each loop turns red and returns.
        SpriteRenderer[] arrTransform = GetComponentsInChildren<SpriteRenderer>();
        foreach( SpriteRenderer tr in arrTransform){
            TweenColor tweenColor = tr.gameObject.AddComponent<TweenColor>();
            tweenColor.animationCurve = new AnimationCurve(new Keyframe(0,0),new Keyframe(0.5f,1),new Keyframe(1,0));
            tweenColor.from = new Color(1f,1f,1f,1);
            tweenColor.to = new Color(.4f,0,0,1);
            tweenColor.delay = 0;
            tweenColor.duration = 0.2f;
            tweenColor.style = UITweener.Style.Loop;
            tweenColor.PlayForward();
        }
    }

    // 轨迹模块
    // -----------------------------------------------

    public void setTrajectory(ESkillType _type){
        // Sets both fields and runs modifyTrajectory again with the new type, so calling it after
        // setPlayer re-applies any orbit setup.
        trajectory = _type;
        tempTrajectory = _type;
        modifyTrajectory(_type);
    }
    private void updateAutoType(){
        // Copies the owner's ArrowEvent autoType into this arrow.
        autoType = m_arrowEvent.autoType;
        switch( autoType){
        case ESkillType.Barrage_AutoArrow:
            break;
        case ESkillType.Barrage_AK47:
            break;
        case ESkillType.Barrage_Gatlin:
            break;
        }
    }
    private void modifyTrajectory(ESkillType _type){
        // Random picks one of the five enum values starting at Trajectory_CurveSmall, since
        // Random.Range with ints excludes 5; trajectory itself keeps the Random value.
        trajectory = _type;
        tempTrajectory = trajectory;
        if( trajectory == ESkillType.Trajectory_Random){
            tempTrajectory = (ESkillType)(Random.Range(0,5) + (int)ESkillType.Trajectory_CurveSmall);
        }
        
        // An orbiting arrow is parented to the owner, moved 1.7 along its flight axis and turned
        // 90 degrees, so it circles at that offset.
        if( tempTrajectory == ESkillType.Trajectory_Around){
            transform.parent = parentPlayer;
            transform.Translate(new Vector3(0,1,0)*1.7f);
            transform.localRotation = Quaternion.Euler(transform.eulerAngles.x,transform.eulerAngles.y+90f,transform.eulerAngles.z);
        }

        switch (tempTrajectory) {
        case ESkillType.Trajectory_CurveSmall:
            break;
        case ESkillType.Trajectory_CurveBig:
            break;
        case ESkillType.Trajectory_Fold:
            break;
        case ESkillType.Trajectory_Around:
            break;
        case ESkillType.Trajectory_RightAngle:
            break;
        case ESkillType.Trajectory_Random:
            break;
        default:
            break;
        }
    }
    private void updateTrajectory(){
        // Skipped when the owner's PlayerEvent reports radial, circle bomb, or a laser that is not
        // orbiting. Curve patterns turn step by step and come back to the start heading each
        // cycle. Fold and RightAngle set absolute headings from angleYInit, and Around orbits the
        // owner.
        if( !m_playerEvent)
            return;
        if( m_playerEvent.getType() == ESkillType.Change_Radial){
            return;
        }
        if( m_playerEvent.getType() == ESkillType.Change_BombCircle){
            return;
        }
        if( m_playerEvent.getType() == ESkillType.Change_LaserCannon &&
            tempTrajectory != ESkillType.Trajectory_Around){
            return;
        }

        switch (tempTrajectory) {
        case ESkillType.Trajectory_CurveSmall:
            // Same 21-frame wobble as RotateBall: -30, +60, -30 degrees and a reset frame.
            float a = 6;
            if( index < 5){
                transform.localRotation = Quaternion.Euler(transform.eulerAngles.x,transform.eulerAngles.y-a,transform.eulerAngles.z);
                index++;
            }else if( index < 15){
                transform.localRotation = Quaternion.Euler(transform.eulerAngles.x,transform.eulerAngles.y+a,transform.eulerAngles.z);
                index++;
            }else if( index < 20){
                transform.localRotation = Quaternion.Euler(transform.eulerAngles.x,transform.eulerAngles.y-a,transform.eulerAngles.z);
                index++;
            }else{
                index = 0;
            }
            break;
        case ESkillType.Trajectory_CurveBig:
            // Twice as long: 10 frames left (-60), 20 right (+120), 10 left (-60), then a reset
            // frame.
            float b = 6;
            if( index < 10){
                transform.localRotation = Quaternion.Euler(transform.eulerAngles.x,transform.eulerAngles.y-b,transform.eulerAngles.z);
                index++;
            }else if( index < 30){
                transform.localRotation = Quaternion.Euler(transform.eulerAngles.x,transform.eulerAngles.y+b,transform.eulerAngles.z);
                index++;
            }else if( index < 40){
                transform.localRotation = Quaternion.Euler(transform.eulerAngles.x,transform.eulerAngles.y-b,transform.eulerAngles.z);
                index++;
            }else{
                index = 0;
            }
            break;
        case ESkillType.Trajectory_Fold:
            // Zigzag: 2 frames at -45, 4 at +45 and 2 at -45 from angleYInit, then a reset frame.
            int foldNum = 2;
            if( index < foldNum*1){
                transform.localRotation = Quaternion.Euler(transform.eulerAngles.x,angleYInit-45f,transform.eulerAngles.z);
                index++;
            }else if( index < foldNum*3){
                transform.localRotation = Quaternion.Euler(transform.eulerAngles.x,angleYInit+45f,transform.eulerAngles.z);
                index++;
            }else if( index < foldNum*4){
                transform.localRotation = Quaternion.Euler(transform.eulerAngles.x,angleYInit-45f,transform.eulerAngles.z);
                index++;
            }else{
                index = 0;
            }
            break;
        case ESkillType.Trajectory_Around:
            // The orbit rate in degrees per second is 30 times force, so force 10 gives 300.
            transform.RotateAround(parentPlayer.position,Vector3.up,force*Time.deltaTime*30);
            break;
        case ESkillType.Trajectory_RightAngle:
            // Steps: 3 frames at +90, 3 straight, 6 at -90, 3 straight, 3 at +90, then a reset
            // frame. At constant speed the sideways offsets cancel each cycle.
            int rightNum = 3;
            if( index < rightNum*1){
                transform.localRotation = Quaternion.Euler(transform.eulerAngles.x,angleYInit+90,transform.eulerAngles.z);
                index++;
            }else if( index < rightNum*2){
                transform.localRotation = Quaternion.Euler(transform.eulerAngles.x,angleYInit,transform.eulerAngles.z);
                index++;
            }else if( index < rightNum*4){
                transform.localRotation = Quaternion.Euler(transform.eulerAngles.x,angleYInit-90,transform.eulerAngles.z);
                index++;
            }else if( index < rightNum*5){
                transform.localRotation = Quaternion.Euler(transform.eulerAngles.x,angleYInit,transform.eulerAngles.z);
                index++;
            }else if( index < rightNum*6){
                transform.localRotation = Quaternion.Euler(transform.eulerAngles.x,angleYInit+90,transform.eulerAngles.z);
                index++;
            }else{
                index = 0;
            }
            break;
        case ESkillType.Trajectory_Random:
            break;
        default:
            break;
        }
    }

    // 缩放模块
    // ----------------------------------------------
    private void updateScale(){
        // Sets scale to scaleInit times arrowScale times a factor from the progress
        // currentDistance/distance. Big2Small uses 3*cos floored at 1: 3 at launch, about 2.12 at
        // half range and 1 from about 78% on. Small2Big uses 2*sin floored at 1, staying at 1 for
        // the first third and reaching 2 at the end.
        switch (scaleType) {
        case ESkillType.Scale_Big2Small:
            float a = Mathf.Cos(currentDistance/distance*Mathf.PI/2);
            float b = Mathf.Max(3.0f * a,1.0f);
            transform.localScale = scaleInit*arrowScale*b;
            break;
        case ESkillType.Scale_Small2Big:
            float c = Mathf.Sin(currentDistance/distance*Mathf.PI/2);
            float d = Mathf.Max(2.0f * c,1f);
            transform.localScale = scaleInit*arrowScale*d;
            break;
        case ESkillType.Scale_Random:
            // Three phases, shown for distance 9: 3 at 0 shrinking to 1 at 3, growing to 3 at 6 (2
            // at 4.5), then shrinking back to 1 by 8 and staying there. Past distance the scale is
            // left unchanged.
            if( currentDistance < distance/3.0f){
                float e = Mathf.Max(3.0f*(distance/3.0f-currentDistance)/(distance/3.0f),1.0f);
                transform.localScale = scaleInit*arrowScale*e;
            }else if( currentDistance < distance*2.0f/3.0f){
                float f = Mathf.Max(2.0f*(currentDistance - distance/3.0f)/(distance/3.0f))+1.0f;
                transform.localScale = scaleInit*arrowScale*f;
            }else if( currentDistance <= distance){
                float g = Mathf.Max(3.0f*(distance - currentDistance)/(distance/3.0f),1.0f);
                transform.localScale = scaleInit*arrowScale*g;
            }
            break;
        }
    }

    public void setArrowType(ESkillType _type){
        // Needs distance, hit and critRate set first. The laser length is scaled by distance/6, so
        // 12 doubles it. The crit roll compares a 0 to 1 random value with critRate, so 0.25 crits
        // about a quarter of the time, multiplying hit by value2 of Special_Crit when that skill
        // exists.
        arrowType = _type;
        // 激光长度
        if( arrowType == ESkillType.Change_LaserCannon){
            transform.localScale = new Vector3(transform.localScale.x,transform.localScale.y*distance/6f       ,transform.localScale.z);
        }

        // 暴击判定
        float critRoll = Random.Range(0f,1f);
        if( critRoll < critRate){
            isCrit = true;

            // 暴击伤害
            if( Singleton<SkillManager>.Instance.m_SkillList.ContainsKey((int)ESkillType.Special_Crit)){
                hit *= Singleton<SkillManager>.Instance.m_SkillList[(int)ESkillType.Special_Crit].value2;
            }
        }

        // 特殊激光处理
        // ------------------------------------------
        if( arrowType == ESkillType.Change_LaserCannon){
            // Each laser trajectory plays its own animator state and narrows the collider width.
            boxCollider = transform.GetComponent<BoxCollider>();
            // 普通
            if( trajectory == ESkillType.Trajectory_TYPE_END){
                if( transform.Find("arrow").GetComponent<Animator>()){
                    transform.Find("arrow").GetComponent<Animator>().Play("jiguang_putong");
                }
            }
            // 折叠
            else if( trajectory == ESkillType.Trajectory_Fold){
                if( transform.Find("arrow").GetComponent<Animator>()){
                    transform.Find("arrow").GetComponent<Animator>().Play("jiguang_fold");
                    if( boxCollider){
                        Vector3 a = boxCollider.size;
                        boxCollider.size = new Vector3(0.6f,a.y,a.z);
                        transform.localScale = new Vector3(transform.localScale.x,transform.localScale.y,transform.localScale.z);
                        // boxSize is saved here for the growth in Update; a straight laser leaves
                        // it unset.
                        boxSize = boxCollider.size;
                    }
                }
            }
            // 小弧
            else if( trajectory == ESkillType.Trajectory_CurveSmall){
                if( transform.Find("arrow").GetComponent<Animator>()){
                    transform.Find("arrow").GetComponent<Animator>().Play("jiguang_curvesmall");
                    if( boxCollider){
                        Vector3 a = boxCollider.size;
                        boxCollider.size = new Vector3(0.7f,a.y,a.z);
                        transform.localScale = new Vector3(transform.localScale.x,transform.localScale.y,transform.localScale.z);
                        boxSize = boxCollider.size;
                    }
                }
            }
            // 绕圈
            else if( trajectory == ESkillType.Trajectory_Around){
                // An orbiting laser stops its animator, shrinks its length to 0.4 with a 1.5-tall
                // centred collider, and switches to the shared around sprite.
                Animator a = transform.Find("arrow").GetComponent<Animator>();
                if( a){
                    a.enabled = false;
                }
                transform.localScale = new Vector3(transform.localScale.x,transform.localScale.y*0.4f,transform.localScale.z);
                BoxCollider b = transform.GetComponent<BoxCollider>();
                if( b){
                    b.size = new Vector3(b.size.x,1.5f,b.size.z);
                    b.center = new Vector3(b.center.x,0f,b.center.z);
                }
                SpriteRenderer srite = transform.Find("arrow").GetComponent<SpriteRenderer>();
                if( srite){
                    if( !aroundSprite){
                        Texture2D tex = (Texture2D)(Resources.Load("player/gong/jiguang_around"));
                        aroundSprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                    }
                    srite.sprite = aroundSprite;
                }
            }
        }

        // Per-type tuning: circle bombs and boomerangs slow to 30% and 50% of force, and fireballs
        // deal 65% of hit on impact.
        if( arrowType == ESkillType.Change_BombCircle){
            force *= 0.3f;
        }
        if( arrowType == ESkillType.Change_FireBall){
            hit *= 0.65f;
        }
        if( arrowType == ESkillType.Change_Boomerang){
            force *= 0.5f;
        }

        rotateState(true);
    }
    public void setArrowImageType(ESkillType _type){
    }
    // -----------------
    // 跟踪箭
    private void findAI(){
        // Keeps an existing target. Unity's null comparison is also true for a destroyed target,
        // so a new search runs then.
        if( target != null){
            return;
        }
        target = null;
        // Picks the first object in AIManager's list, excluding the owner, that lies within 8
        // units and under 30 degrees from the current heading. It records that heading as
        // angleFirst.
        float dis = 8;
        trackState = ETrackState.No;
        List<GameObject> objs = Singleton<AIManager>.Instance.getAllObjs();
        for( int i = 0; i < objs.Count; i++){
            GameObject tmp = objs[i];
            if( ! tmp){
                continue;
            }
            if( !parentPlayer){
                continue;
            }
            if( tmp.transform == parentPlayer){
                continue;
            }
            Vector3 targetPosition = tmp.transform.localPosition;
            float curDis = Vector3.Distance(transform.localPosition, targetPosition);
            if( curDis < dis){
                float angle = getAngle(tmp.transform.localPosition.x - transform.localPosition.x, tmp.transform.localPosition.z - transform.localPosition.z);
                // The heading difference is wrapped, so 359 and 5 are 6 degrees apart.
                if( Mathf.Abs(Mathf.DeltaAngle(transform.eulerAngles.y, angle)) < trackMaxAngle){
                    target = tmp.transform;
					angleFirst = transform.eulerAngles.y;
                    trackState = ETrackState.Yes;
                    break;
                }
            }
        }
    }
    private float getAngle(float x,float y){
        // Converts an x/z offset into a yaw with 0 along +z and 90 along +x: (0,1) gives 0, (1,0)
        // gives 90, (-1,1) gives 315 and (0,-1) gives 180.
        float result = Mathf.Atan2(y, x)*Mathf.Rad2Deg;
        if( result > 90 && result < 180){
            result = 450.0f - result;
        }else{
            result = 90 - result;
        }
        return result;
    }
    private Vector3 getTargetPosition(){
        // The target's position at the arrow's own height, or the zero vector when there is no
        // target.
        if( !target){
            return Vector3.zero;
        }
        return new Vector3(target.transform.localPosition.x, transform.localPosition.y, target.transform.localPosition.z);
    }

    public void onBombCallBack(){
        // Each call raises the bomb child's animator speed by 0.5, so from 1 it goes to 1.5 and
        // then 2.
        Transform tr = transform.Find("bomb");
        if( tr && tr.GetComponent<Animator>()){
            tr.GetComponent<Animator>().speed += 0.5f;
        }
    }
    public void onBombCircleCallBack(){
        Destroy(gameObject);
    }
    public void onBombCrossCallBack(){
        Destroy(gameObject);
    }

    /// <summary>
    /// Returns the first of these skills that the owner currently holds, checked in this order, so
    /// radial takes priority over all the others; with none of them, Normal.
    /// </summary>
    private ESkillType getBombType(){
        if( m_skillCtrl.m_currentSkillList.ContainsKey( (int)ESkillType.Change_Radial)){
            return ESkillType.Change_Radial; // T 探路针
        }else if( m_skillCtrl.m_currentSkillList.ContainsKey( (int)ESkillType.Change_Track)){
            return ESkillType.Change_Track; // J 追踪箭
        }else if( m_skillCtrl.m_currentSkillList.ContainsKey(  (int)ESkillType.Change_Boomerang)){
            return ESkillType.Change_Boomerang; // P 回旋镖
        }else if( m_skillCtrl.m_currentSkillList.ContainsKey(  (int)ESkillType.Change_LaserCannon)){
            return ESkillType.Change_LaserCannon; // G 激光炮
        }else if( m_skillCtrl.m_currentSkillList.ContainsKey(  (int)ESkillType.Change_Dumbbell)){
            return ESkillType.Change_Dumbbell; // Z 哑铃
        }else if( m_skillCtrl.m_currentSkillList.ContainsKey(  (int)ESkillType.Change_FireBall)){
            return ESkillType.Change_FireBall; // W 火球
        }else if( m_skillCtrl.m_currentSkillList.ContainsKey(  (int)ESkillType.Change_Shuriken)){
            return ESkillType.Change_Shuriken; // S 手里剑
        }else if( m_skillCtrl.m_currentSkillList.ContainsKey(  (int)ESkillType.Change_Sickle)){
            return ESkillType.Change_Sickle; // S 流星锤
        }else if( m_skillCtrl.m_currentSkillList.ContainsKey(  (int)ESkillType.Change_Wave)){
            return ESkillType.Change_Wave; // S 音波
        }
        return ESkillType.Change_Normal;
    }
}
