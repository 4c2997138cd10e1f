/*
 * Turns input from the joystick named ArrowJoy into attacks for one player object. Dragging
 * rotates pp and moves the jiantou marker; releasing fires hand-held projectiles or swings a melee
 * weapon. check must run before any input, because it finds pp, the hand mask and arrowParent,
 * loads char_gong and builds the arrow list of hand objects that later calls read. createArrows
 * spawns one flying projectile per hand object in its current pose, plus extra directions taken
 * from the count fields. A manual arrow shot or a sickle swing sets state to Disable, and Invoke
 * calls enabled after hitInter seconds; auto fire types instead loop in updateCreateArrows until
 * release, and light saber swings are stepped in FixedUpdate.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ArrowEvent : MonoBehaviour
{
    /// <summary>
    /// Found by check as the child named pp; aiming writes its local Y rotation and each forward
    /// shot reads its world yaw.
    /// </summary>
    Transform pp;
    Transform gong;
    Transform gongparent;
    /// <summary>
    /// Parent of the hand objects; check moves it from yinying/arrow to under the hand mask, so
    /// everything built under it takes on the hand's pose.
    /// </summary>
    Transform arrowParent;

    /// <summary>
    /// Found only for EPlayerType.ePlayer, so every use below checks it for null first.
    /// </summary>
    Transform jiantou;

    PlayerEvent m_playerEvent;
    SkillController m_skillController;
    HPController m_hpController;
    BodyController m_bodyCtrl;

    /// <summary>
    /// lastX and lastZ hold the last stick axes or the direction rebuilt by setRotation;
    /// attackAnimationOver passes their length to createArrows1 and getLastMove returns them.
    /// </summary>
    float lastAngle;
    float lastX;
    float lastZ;

    /// <summary>
    /// Disable blocks aiming, press handling and attackAnimationOver; within this class only
    /// setEnable writes it.
    /// </summary>
    public EArrowState state;

    bool isPlayLaGong = false;
    float distance = 0.0f;

    float hit;

    /// <summary>
    /// Extra projectiles beyond the forward fan; createArrows adds them only on the first volley,
    /// and changeMelee counts them with forwardCount to size the melee set.
    /// </summary>
    public int backwardCount = 0; //向后+N
    public int forward1Count = 0; //向前左+1
    public int forward2Count = 0; //向前右+1
    public int upCount = 0; //向上+N
    public int downCount = 0; //向下+N

    /// <summary>
    /// When set, a full volley may be followed 0.1 s later by four more shots, one per direction
    /// (see create4Arrows).
    /// </summary>
    public bool fourDorection = false; //四箭飞

    SpriteRenderer[] renderDic;

    /// <summary>
    /// TYPE_END means manual fire; any other value makes a press start the repeating
    /// updateCreateArrows loop.
    /// </summary>
    public ESkillType autoType;



    public ESkillType trajectory; //轨迹改变
    public ESkillType scaleType; //箭大小改变

//--------------近战能力
    public bool isMelee; //为true是近战武器
    public ESkillType meleeType; //近战武器的类型
    /// <summary>
    /// Light saber swing phase and its FixedUpdate step counter; detailMelee starts a swing only
    /// from None, so presses during a swing change nothing.
    /// </summary>
    ELightSaberState lsState;
    int lsIndex;
    /// <summary>
    /// Phase for meleeQuanTaoUpdate, which shares lsIndex with the light saber as its step counter.
    /// </summary>
    EQuanTaoState qtState;




    /// <summary>
    /// Hand objects under arrowParent, rebuilt by updateArrow or changeMelee; for ranged weapons
    /// each entry gives the spawn point and angle of one forward projectile.
    /// </summary>
    List<Transform> arrow = new List<Transform>();
    float distance_Jiantou = 1.5f; // 箭头到中心的距离
    float distance_Arrow = 0.31f; //箭到中心的距离
    string currentPath = "player/player_up";
    string currentArrowPath = "player/gong/arrow_gongjian";

    /// <summary>
    /// Mirrors the enabled state through setEnable; a press or drag sets isPlayLaGong only while it
    /// is true.
    /// </summary>
    bool jiantouCanShow = true;

    /// <summary>
    /// False while ArrowJoy is held; enabled reads it to fade the marker back in only if the stick
    /// is still held when the cooldown ends.
    /// </summary>
    public bool istouchEnd = true;

    /// <summary>
    /// forwardCount is the number of hand objects updateArrow builds, and so the forward
    /// projectiles per volley; continueCount is the number of volleys createArrows1 fires 0.1 s
    /// apart.
    /// </summary>
    public int forwardCount = 1;
    public int continueCount = 1;

    /// <summary>
    /// currentTime is when the auto loop last fired; gatlinStart starts a new loop only after more
    /// than updateTime has passed, so pressing again quickly cannot beat the fire interval.
    /// </summary>
    float currentTime;
    public float updateTime;
    bool isUpdate;

    /// <summary>
    /// Keeps updateCreateArrows looping; gatlinStart sets it and attackAnimationOver clears it.
    /// </summary>
    bool m_repeat = true;

    public float updateTimeInit = 0.3f;

    public bool BECanArrow = true;
    float interval = 0.2f;

    public ESkillType handType;
    /// <summary>
    /// Repeats left for meleeQuanTaoUpdate after the current run; starting at 1, one extra run
    /// follows the first.
    /// </summary>
    int qtcontinue = 1;

    /// <summary>
    /// Scales the spacing of hand objects, their forward offset and the marker's distance;
    /// setScaleRatio derives it from scaleRInit, which check resets to 1.
    /// </summary>
    public float scaleRatio = 1f;
    public float scaleR = 1f;
    public float scaleRInit = 1f;

    /// <summary>
    /// Prefab path for the hand objects, set by changHandArrow from handType.
    /// </summary>
    public string handPath = "prefab/arrowhand/arrow";

    /// <summary>
    /// Set at the end of Start. Unity calls OnEnable before Start on the first enable, so this flag
    /// keeps the handlers from being added twice.
    /// </summary>
    bool started = false;

	// Use this for initialization
	void Start ()
    {
        // Only the local player listens to the joystick; m_playerEvent was already fetched in
        // OnEnable, which runs before Start.
        if (m_playerEvent.playerType == EPlayerType.ePlayer)
        {
            EasyJoystick.On_JoystickMoveStart += On_JoystickMoveStart;
            EasyJoystick.On_JoystickMove += On_JoystickMove;
            EasyJoystick.On_JoystickMoveEnd += On_JoystickMoveEnd;
        }	
        started = true;
	}

    /// <summary>
    /// Must run before joystick input or any shot, because On_JoystickMove, createArrowOne and
    /// updateArrow read pp, arrowParent, m_bodyCtrl and m_hpController, which are only set here.
    /// </summary>
    public void check()
    {
        autoType = ESkillType.TYPE_END;
        updateTime = updateTimeInit;
        // In the eHot arena each player starts with AK47 auto fire; every other arena resets to
        // manual fire.
        if (AgeManager.Instance.arenaType == EArenaType.eHot)
        {
            autoType = ESkillType.Barrage_AK47;
        }

        trajectory = ESkillType.TYPE_END;
        scaleType = ESkillType.TYPE_END;

        m_hpController = GetComponent<HPController>();
        m_playerEvent = GetComponent<PlayerEvent>();
        m_skillController = GetComponent<SkillController>();
        distance = m_playerEvent.distance;
        hit = m_playerEvent.hit;

        // The BodyController on pp supplies the hand mask that both the bow model and arrowParent
        // are parented to.
        pp = transform.Find("pp").transform;
        m_bodyCtrl = pp.GetComponent<BodyController>();
        // The bow model is given the name char_gong below, and checkHandWeapon finds it by that
        // name to show or hide it.
        GameObject gongObject = Instantiate(Resources.Load("player/zhuangbei/char_gong"), Vector3.zero, Quaternion.identity) as GameObject;
        gongObject.transform.parent = m_bodyCtrl.HandMask.transform;
        gongObject.transform.localPosition = Vector3.zero;
        gongObject.transform.localRotation = Quaternion.identity;
        gongObject.transform.localScale = Vector3.one;
        gongObject.transform.name = "char_gong";

        arrowParent = transform.Find("yinying").Find("arrow");
        arrowParent.parent = m_bodyCtrl.HandMask.transform;
        arrowParent.localRotation = Quaternion.Euler(90, 90, 0);
        arrowParent.localPosition = Vector3.zero;

        // scaleRInit is reset to 1 here, so later setScaleRatio calls scale from 1 and do not
        // compound.
        scaleRatio = 1;
        scaleRInit = scaleRatio;
        // updateArrow needs m_bodyCtrl and m_playerEvent, so it has to come after the lookups
        // above.
        updateArrow();

        if(m_playerEvent.playerType == EPlayerType.ePlayer)
        {
            jiantou = transform.Find("jiantou").transform;
        }
    }

    void OnEnable()
    {
        // OnDisable, OnDestroy and Start read playerType through this field, so it is set as soon
        // as the component is enabled.
        m_playerEvent = GetComponent<PlayerEvent>();
        // Start runs only once, so a re-enabled player takes back the handlers OnDisable removed.
        if (started && m_playerEvent.playerType == EPlayerType.ePlayer)
        {
            EasyJoystick.On_JoystickMoveStart += On_JoystickMoveStart;
            EasyJoystick.On_JoystickMove += On_JoystickMove;
            EasyJoystick.On_JoystickMoveEnd += On_JoystickMoveEnd;
        }
    }

    /// <summary>
    /// Example: setScaleRatio(1.5f) gives scaleRatio 1.5, and a second call with 2 gives 2, not 3.
    /// The new value takes effect the next time hand objects are placed or the marker moves.
    /// </summary>
    public void setScaleRatio(float _scale)
    {
        scaleR = scaleRInit * _scale;
        scaleRatio = scaleR;
    }

    /// <summary>
    /// Removing the handlers stops a disabled player from reacting to ArrowJoy.
    /// </summary>
    void OnDisable()
    {
        if (m_playerEvent.playerType == EPlayerType.ePlayer)
        {
            EasyJoystick.On_JoystickMoveStart -= On_JoystickMoveStart;
            EasyJoystick.On_JoystickMove -= On_JoystickMove;
            EasyJoystick.On_JoystickMoveEnd -= On_JoystickMoveEnd;
        }
    }

    /// <summary>
    /// Removes the handlers again; if OnDisable already did so, this changes nothing, since
    /// removing a delegate that is not subscribed is a no-op.
    /// </summary>
    void OnDestroy() 
    {
        if (m_playerEvent.playerType == EPlayerType.ePlayer)
        {
            EasyJoystick.On_JoystickMoveStart -= On_JoystickMoveStart;
            EasyJoystick.On_JoystickMove -= On_JoystickMove;
            EasyJoystick.On_JoystickMoveEnd -= On_JoystickMoveEnd;
        }
    }

    void On_JoystickMoveStart(MovingJoystick move)
    {
        // Every joystick raises these events, so each handler filters on the name ArrowJoy.
        if (move.joystickName == "ArrowJoy")
        {
            istouchEnd = false;
            m_playerEvent.checkAnimation();

            // Fire and light saber melee weapons show no marker and play no draw sound; every
            // other weapon shows jiantou and plays lagong.
            if (meleeType == ESkillType.Melee_Fire || meleeType == ESkillType.Melee_LightSaber)
            {

            }
            else
            {
                if (jiantou)
                {
                    jiantou.gameObject.SetActive(true);
                }
                AudioManager.Instance.playSound("lagong", transform, 0.2f);
            }
            // arrowshow and the isPlayLaGong reset run even while disabled; the return below only
            // skips the marker fade and auto fire.
            m_playerEvent.arrowshow(true);

            isPlayLaGong = false;

            if (state == EArrowState.Disable)
            {
                return;
            }

            if (jiantou)
            {
                tweenAlpha(jiantou.gameObject, true);
            }

            if (jiantouCanShow)
            {
                isPlayLaGong = true;
            }

            // For auto types the press fires right away: gatlinStart aims from this event and
            // starts the repeat loop.
            if (autoType != ESkillType.TYPE_END)
            {
                // Gatlin sets the move stick speed to moveSpeed times the Gatlin_Up value2 while
                // firing, e.g. 5 × 0.5 = 2.5; attackAnimationOver restores moveSpeed.
                if(autoType == ESkillType.Barrage_Gatlin)
                {
                    float sp = GameValues.Instance.m_playerEvent.moveSpeed * SkillManager.Instance.m_SkillList[(int)ESkillType.Gatlin_Up].value2;
                    GameValues.Instance.moveJoy.GetComponent<EasyJoystick>().speed = new Vector2(sp, sp);
                }

                StopCoroutine(gatlinStart(move));
                StartCoroutine(gatlinStart(move));

                m_playerEvent.babyShoot();
            }
        }
    }

    void On_JoystickMoveEnd(MovingJoystick move)
    {
        if (move.joystickName == "ArrowJoy")
        {
            // arrowShow(false) and istouchEnd run even while disabled, so a release always ends
            // the aiming state.
            m_playerEvent.arrowshow(false);

            istouchEnd = true;

            if (isMelee)
            {
                // detailMelee returns false only for the sickle. Only that swing starts the
                // hitInter cooldown; the light saber cools down through its own state machine.
                // No swing starts while the cooldown lasts.
                if (state != EArrowState.Disable && !detailMelee())
                {
                    setEnable(false);
                    Invoke("enabled", m_playerEvent.hitInter);
                }
            }
            else
            {
                // Attack type 1 fires now through attackAnimationOver; type 2 weapons only get the
                // attack2 animation from playAttack here.
                if (getAttackType() == 1)
                {
                    attackAnimationOver();
                }
            }
            // Runs on every release, disabled or not, and for melee weapons too.
            playAttack();
        }
    }
	
	void On_JoystickMove(MovingJoystick move)
    {
        if (move.joystickName == "ArrowJoy")
        {
            // While disabled the stick is ignored, so pp and the marker keep the aim they had when
            // the shot fired.
            if (state == EArrowState.Disable)
            {
                return;
            }

            TempNetData.Instance.moveX = move.joystickAxis.x;
            TempNetData.Instance.moveY = move.joystickAxis.y;

            float arrowX = move.joystickAxis.x;
            float arrowZ = move.joystickAxis.y;

            float angle = Utils.getAngle(arrowX, arrowZ);

            // moveMagnitude is the squared stick length; for attack type 1 it pulls arrowParent
            // back along X. For example, axes (0.6, 0.8) give 1 and an offset of -0.05, and (0.3,
            // 0.4) give 0.25 and -0.0125.
            float moveMagnitude = Mathf.Abs(move.joystickAxis.x * move.joystickAxis.x + move.joystickAxis.y * move.joystickAxis.y);

            // The angle from Utils.getAngle is negated and shifted by 90 degrees to give pp's yaw.
            pp.localRotation = Quaternion.Euler(0f, -angle - 90, 0f);

            if (getAttackType() == 1)
            {
                arrowParent.localPosition = new Vector3(-0.05f * moveMagnitude, 0, 0);
            }

            //箭头位置
            float jiantouX = (arrowX / Mathf.Sqrt(arrowX * arrowX + arrowZ * arrowZ)) * distance_Jiantou;
            float jiantouY = (arrowZ / Mathf.Sqrt(arrowX * arrowX + arrowZ * arrowZ)) * distance_Jiantou;


            // The marker sits on a circle of radius distance_Jiantou: axes (0.6, 0.8) give (0.9,
            // 1.2). The sword multiplies this by 1.7 to (1.53, 2.04), and scaleRatio then scales
            // the result.
            if (this.handType == ESkillType.Change_Sword)
            {
                jiantouX = jiantouX * 1.7f;
                jiantouY = jiantouY * 1.7f;
            }

            if (jiantou)
            {
                jiantou.localPosition = new Vector3(jiantouX * scaleRatio, jiantou.localPosition.y, jiantouY * scaleRatio);
                jiantou.localRotation = Quaternion.Euler(90f, jiantou.localRotation.y, angle);
            }

            float itemp = Mathf.Sqrt(arrowX * arrowX + arrowZ * arrowZ);
            Vector3 d = new Vector3(arrowX, 0f, arrowZ) / itemp;

            // Kept after every drag so that attackAnimationOver and enabled can still use the aim
            // after the stick is released.
            lastAngle = angle;
            lastX = arrowX;
            lastZ = arrowZ;

            if (jiantouCanShow && !isPlayLaGong)
            {
                isPlayLaGong = true;
            }

            // In the eDark arena the screen shadow turns toward the aim by 30% of the gap on each
            // drag event. Angles more than 180 degrees apart are unwrapped first so it turns the
            // short way: current 350 and target 10 make the target 370, and the lerp gives 356.
            if (AgeManager.Instance.arenaType == EArenaType.eDark)
            {
                Vector3 currentRotate = GameValues.Instance.screenshadow1.localRotation.eulerAngles;
                Vector3 newRotate = new Vector3(0, 0, angle);

                if (Mathf.Abs(currentRotate.z - newRotate.z) > 180)
                {
                    if (currentRotate.z < newRotate.z)
                    {
                        currentRotate = new Vector3(currentRotate.x, currentRotate.y, currentRotate.z + 360);
                    }
                    else
                    {
                        newRotate = new Vector3(newRotate.x, newRotate.y, newRotate.z + 360);
                    }
                }

                GameValues.Instance.screenshadow1.localRotation = Quaternion.Euler(Vector3.Lerp(currentRotate, newRotate, 0.3f));
            }
        }
    }

    /// <summary>
    /// Fires the shot and starts the cooldown. It does nothing while the player is dead or already
    /// disabled, so a second call during one cooldown fires nothing.
    /// </summary>
    public void attackAnimationOver()
    {
        if(m_playerEvent.getIsDead())
        {
            return;
        }

        if (state == EArrowState.Disable)
        {
            return;
        }

        arrowParent.localPosition = Vector3.zero;

        // For auto fire this ends the loop: clearing m_repeat lets updateCreateArrows exit at its
        // next check, and Gatlin move speed goes back to moveSpeed.
        if (autoType != ESkillType.TYPE_END)
        {
            if (autoType == ESkillType.Barrage_Gatlin)
            {
                float sp = GameValues.Instance.m_playerEvent.moveSpeed;
                GameValues.Instance.moveJoy.GetComponent<EasyJoystick>().speed = new Vector2(sp, sp);
            }

            m_repeat = false;
            StopCoroutine(updateCreateArrows());
        }

        if (UserDataManager.Instance.getIsFirstGame())
        {
            GuideManager.Instance.missHand();
        }

        if (jiantou)
        {
            tweenAlpha(jiantou.gameObject, false);
        }

        if (!isMelee)
        {
            // Manual fire spawns the volleys now; force is the length of the last stick vector,
            // e.g. (0.6, 0.8) gives 1.
            if (autoType == ESkillType.TYPE_END)
            {
                float itemp = Mathf.Sqrt(lastX * lastX + lastZ * lastZ);
                StartCoroutine(createArrows1(itemp));
                m_playerEvent.babyShoot();
            }
            else
            {
                m_playerEvent.babyShootOver();
            }
        }

        // Auto fire returns before the cooldown and before uploadNetAttack, because the loop
        // already uploads each volley.
        if (autoType != ESkillType.TYPE_END)
        {
            return;
        }

        // Cooldown: state becomes Disable now and enabled runs after hitInter seconds. Invoke
        // finds the method by its name, so enabled must keep that name.
        uploadNetAttack();

        setEnable(false);
        Invoke("enabled", m_playerEvent.hitInter);
    }
    /// <summary>
    /// The animation choice follows getAttackType; any other value would play nothing, but
    /// getAttackType only returns 1 or 2.
    /// </summary>
    public void playAttack()
    {
        int itemp = getAttackType();
        if (itemp == 1)
        {
            m_playerEvent.play3DAnimation("attack");
        }
        else if (itemp == 2)
        {
            m_playerEvent.play3DAnimation("attack2");
        }
    }

    /// <summary>
    /// Returns 2 for the cross, shuriken, sickle, dumbbell, both bomb types and the fireball hand
    /// types, and 1 for all others. Type 1 fires on release, while type 2 plays attack2 instead.
    /// </summary>
    public int getAttackType()
    {
        int itemp = 1;
        if (handType == ESkillType.Change_Cross)
        {
            itemp = 2;
        }
        if (handType == ESkillType.Change_Shuriken)
        {
            itemp = 2;
        }
        if (handType == ESkillType.Change_Sickle)
        {
            itemp = 2;
        }
        if (handType == ESkillType.Change_Dumbbell)
        {
            itemp = 2;
        }
        if (handType == ESkillType.Change_BombCircle)
        {
            itemp = 2;
        }
        if (handType == ESkillType.Change_BombCross)
        {
            itemp = 2;
        }
        if (handType == ESkillType.Change_FireBall)
        {
            itemp = 2;
        }
        return itemp;
    }

    /// <summary>
    /// Aims from given axes without joystick input; unlike On_JoystickMove it applies neither the
    /// sword factor nor scaleRatio to the marker.
    /// </summary>
    public void changeArrowAngle(float _moveX, float _moveY)
    {
        float angle = Utils.getAngle(_moveX, _moveY);
        lastAngle = angle;
        pp.localRotation = Quaternion.Euler(0f, -angle - 90, 0f);

        // Zero axes still set the rotation, but they return before the normalising divisions,
        // which would divide by zero.
        if (_moveX == 0 && _moveY == 0)
        {
            return;
        }

        //箭头位置
        float jiantouX = (_moveX / Mathf.Sqrt(_moveX * _moveX + _moveY * _moveY)) * distance_Jiantou;
        float jiantouY = (_moveY / Mathf.Sqrt(_moveX * _moveX + _moveY * _moveY)) * distance_Jiantou;

        if (jiantou)
        {
           jiantou.localPosition = new Vector3(jiantouX, jiantou.localPosition.y, jiantouY);
           jiantou.localRotation = Quaternion.Euler(90f, jiantou.localRotation.y, angle);
        }
    }

    /// <summary>
    /// Runs only online and outside the first game. It moves the current time into room time: now
    /// 1000, local enterRoomTime 900 and herosList.enterRoomTime 50 give 150.
    /// </summary>
    public void uploadNetAttack()
    {
        if (GameValues.Instance.OnNet && !UserDataManager.Instance.getIsFirstGame())
        {
            TempNetData.Instance.skillTime = NetUtil.GetTimeStamp() - TempNetData.Instance.enterRoomTime + TempNetData.Instance.herosList.enterRoomTime;
        }
    }

    /// <summary>
    /// Aims at once from the press event, then starts the repeat loop only if more than updateTime
    /// has passed since the last volley. A quicker press still sets m_repeat again, so a loop that
    /// is still waiting out its interval keeps running.
    /// </summary>
    IEnumerator gatlinStart(MovingJoystick move)
    {
        On_JoystickMove(move);
        m_repeat = true;

        if (Time.time - currentTime > updateTime)
        {
            StopCoroutine(updateCreateArrows());
            StartCoroutine(updateCreateArrows());
        }

        yield return null;
    }

    /// <summary>
    /// Fires one full volley, extra directions included, stamps currentTime, then waits updateTime;
    /// it stops once m_repeat is cleared or the player dies. With updateTime 0.3, a one-second hold
    /// fires at 0, 0.3, 0.6 and 0.9 s.
    /// </summary>
    IEnumerator updateCreateArrows()
    {
        while (m_repeat && !m_playerEvent.getIsDead())
        {
            if (m_repeat)
            {
                createArrows(true);
                uploadNetAttack();
                currentTime = Time.time;
            }
            else
            {
                break;
            }

            yield return new WaitForSeconds(updateTime);

            if (!m_repeat)
            {
                break;
            }
        }

        yield return null;
    }

    /// <summary>
    /// fadeout动画
    /// </summary>
    private void tweenAlpha(GameObject obj, bool isshow)
    {
        // Any existing TweenAlpha is removed so the new fade starts from its own from value.
        // Showing fades from 0 to 1 in 0.01 s, which is almost instant; hiding fades from 1 to 0
        // over 0.5 s.
        if(obj.GetComponent<TweenAlpha>())
        {
            Destroy(obj.GetComponent("TweenAlpha"));
        }
            TweenAlpha ta = obj.AddComponent<TweenAlpha>();
            ta.from = !isshow ? 1 : 0;
            ta.to = !isshow ? 0 : 1;
            ta.delay = 0f;
            ta.duration = !isshow ? 0.5f : 0.01f;
            ta.PlayForward();
    }


    void changeOrder(string order)
    {
    }

    /// <summary>
    /// Aims from a rotation instead of axes: pp takes the whole vector as its local euler angles,
    /// and lastX and lastZ are rebuilt from the Z angle, so 0 gives (0, 1) and 90 gives (-1, 0).
    /// </summary>
    public void setRotation( Vector3 rota)
    { 
        lastX = -Mathf.Sin(rota.z * Mathf.PI / 180f);
        lastZ = Mathf.Cos(rota.z * Mathf.PI / 180f);

        TempNetData.Instance.moveX = lastX;
        TempNetData.Instance.moveY = lastZ;

        pp.localRotation = Quaternion.Euler(rota);

        if (!isMelee)
        {
            if (autoType == ESkillType.TYPE_END)
            {
                m_playerEvent.babyShoot();
            }
            else
            {
                m_playerEvent.babyShootOver();
            }
        }
    }

    /// <summary>
    /// Fires one volley. Melee weapons go to detailMelee instead, and a sickle swing starts the
    /// hitInter cooldown here too. For ranged weapons a sound is chosen by player type, each hand
    /// object spawns one forward projectile, and canContinue adds the other directions.
    /// </summary>
    public void createArrows(bool canContinue)
    {
        if (isMelee)
        {
            if (!detailMelee())
            {
                setEnable(false);
                Invoke("enabled", m_playerEvent.hitInter);
            }
            return;
        }
        else
        {
            ESkillType type = m_playerEvent.getType();
            switch (type)
            {
                case ESkillType.Change_FireBall:
                    AudioManager.Instance.playSound("fireball", transform, 0.5f);
                    break;
                case ESkillType.Change_LaserCannon:
                    AudioManager.Instance.playSound("lasercannon", transform, 0.2f);
                    break;
                case ESkillType.Change_Dumbbell:
                    AudioManager.Instance.playSound("sickle_dumbbell_fly", transform, 0.5f);
                    break;
                case ESkillType.Change_Shuriken:
                    AudioManager.Instance.playSound("shuriken", transform, 0.5f);
                    break;
                default:
                    // Range with int arguments leaves out the top value, so variant is always 1.
                    int variant = UnityEngine.Random.Range(1, 2);
                    AudioManager.Instance.playSound("arrow_fly"+variant, transform, 0.5f);
                    break;
            }

            for (int i = 0; i < arrow.Count; i++)
            {
                createArrow(arrow, i, 1f);
            }

            if (!canContinue)
            {
                return;
            }

            // Extra directions use index only for spacing and do not read a hand object; three
            // backward shots get offsets 0.3, 0 and -0.3.
            for (int i = 0; i < backwardCount; i++)
            {
                createArrow(arrow, i, 1f, EArrowDirectionType.Backward);
            }

            for (int i = 0; i < upCount; i++)
            {
                createArrow(arrow, i, 1f, EArrowDirectionType.Up);
            }

            for (int i = 0; i < downCount; i++)
            {
                createArrow(arrow, i, 1f, EArrowDirectionType.Down);
            }

            // Each diagonal fires one shot, however high forward1Count or forward2Count is.
            if (forward1Count > 0)
            {
                createArrow(arrow, 0, 1f, EArrowDirectionType.ForwardUp);
            }

            if (forward2Count > 0)
            {
                createArrow(arrow, 0, 1f, EArrowDirectionType.ForwardDown);
            }
        }

        // Reached only on a full volley, since the melee case and canContinue false both return
        // earlier.
        StartCoroutine(create4Arrows(arrow, 1f));
    }

    /// <summary>
    /// Runs as a coroutine so the four-way burst lands 0.1 s after the volley; it fires only when
    /// fourDorection is set and Utils.getRandom returns true for Barrage_Four.
    /// </summary>
    IEnumerator create4Arrows(List<Transform> _arrow, float force)
    {
        if (fourDorection)
        {
            if (Utils.getRandom(ESkillType.Barrage_Four))
            {
                yield return new WaitForSeconds(0.1f);

                createArrow(_arrow, 0, force, EArrowDirectionType.Up);
                createArrow(_arrow, 0, force, EArrowDirectionType.Down);
                createArrow(_arrow, 0, force, EArrowDirectionType.Backward);
                createArrow(_arrow, 0, force, EArrowDirectionType.Forward);
            }
        }
    }

    /// <summary>
    /// Fires continueCount volleys 0.1 s apart, and only the first is full: 3 gives shots at 0, 0.1
    /// and 0.2 s. A radial player fires only the first volley but still waits out the loop, and
    /// force is not passed on to createArrows.
    /// </summary>
    IEnumerator createArrows1(float force)
    {
        int i = 0;
        while (i < continueCount)
        {
            if (m_playerEvent.getType() == ESkillType.Change_Radial && i == 0 || m_playerEvent.getType() != ESkillType.Change_Radial)
            {
                createArrows(i == 0 ? true : false);

            }
            yield return new WaitForSeconds(0.1f);
            i++;
        }

        yield return null;
    }

    /// <summary>
    /// Called by Invoke when the cooldown ends. The marker fades back in only if the stick is still
    /// held; otherwise it stays hidden until the next press.
    /// </summary>
    public void enabled()
    {
        float itemp = Mathf.Sqrt(lastX * lastX + lastZ * lastZ);
        Vector3 v3 = new Vector3(lastX, 0, lastZ) / itemp;
        setEnable(true);

        if (!istouchEnd && jiantou)
        {
            tweenAlpha(jiantou.gameObject, true);
        }
    }
	
    /// <summary>
    /// Besides state and jiantouCanShow, it rebuilds the hand objects and shows or hides them,
    /// unless PlayerEvent.staticMiss is set, in which case the hand is left as it is.
    /// </summary>
    void setEnable(bool _enable)
    {
        if (_enable)
        {
            state = EArrowState.Enable;
        }
        else
        {
            state = EArrowState.Disable;
        }

        if (!m_playerEvent.staticMiss)
        {
            updateArrow();

            show(_enable);
        }

        jiantouCanShow = _enable;
    }

    /// <summary>
    /// Radial players spawn a row of pieces, their number being distance truncated and at least 1:
    /// distance 3.7 gives 3. Online with isUpdateNetNail set, each piece goes to ArrowManager
    /// through createArrowOneRadial instead of being spawned here.
    /// </summary>
    void createArrow(List<Transform> arrowDic, int index, float force, EArrowDirectionType _type = EArrowDirectionType.Forward)
    {
        ESkillType _typePlayer = m_playerEvent.getType();
        string path = m_playerEvent.getPath();

        if (_typePlayer == ESkillType.Change_Radial)
        {
            int number = Mathf.Max((int)m_playerEvent.distance, 1);

            if (GameValues.Instance.OnNet && GameValues.Instance.isUpdateNetNail)
            {
                for (int i = 0; i < number; i++)
                {
                    createArrowOneRadial(_type, i);
                }
            }
            else
            {
                for (int i = 0; i < number; i++)
                {
                    createArrowOne(arrowDic, index, force, path, _typePlayer, _type, i);
                }
            }
        }
        else
        {
            createArrowOne(arrowDic, index, force, path, _typePlayer, _type);
        }   
    }

    /// <summary>
    /// Builds one projectile. Radial pieces come from PoolManager, with Resources as the fallback,
    /// and lose any RadialDestroy left from earlier use before a fresh one is added below; other
    /// types are always instantiated.
    /// </summary>
    void createArrowOne(List<Transform> arrowDic, int index, float force, string path, ESkillType _typePlayer, EArrowDirectionType _type = EArrowDirectionType.Forward, int radialNumber = -1)
    {
        GameObject arrowObj;

        if (_typePlayer == ESkillType.Change_Radial)
        {
            arrowObj = PoolManager.Instance.getObjectByName(path, ResourcesManager.Instance.getObject(path));
            if (!arrowObj)
            {
                arrowObj = Instantiate(Resources.Load(path)) as GameObject;
            }

            arrowObj.transform.name = "dici";

            Transform tt = arrowObj.transform.Find("arrow");
            if (tt)
            {
                tt.localPosition = new Vector3(0f, 0f, 0.23f);
            }

            arrowObj.transform.localScale = Vector3.one * 2f;

            RadialDestroy rd = arrowObj.GetComponent<RadialDestroy>();
            if (rd)
            {
                Destroy(rd);
            }


        }   
        else
        {
            arrowObj = Instantiate(Resources.Load(path), Vector3.zero, Quaternion.identity) as GameObject;
        }

        // The projectile starts at the player's position under ArrowObjects, not under the player,
        // so player movement does not carry it.
        arrowObj.transform.parent = GameValues.Instance.ArrowObjects.transform;
        arrowObj.transform.position = transform.position;

        Vector3 localEuler;
        // Forward shots add the hand object's local Z tilt to pp's yaw, which spreads the fan that
        // updateArrowPos builds; other directions start from pp's yaw plus 90 and turn by a fixed
        // offset below.
        if (_type == EArrowDirectionType.Forward)
        {
            float y = pp.eulerAngles.y + (arrowDic[index].localEulerAngles.z) + 90f;
            localEuler = new Vector3(90f, y, 0); //从前面发出的角度改变
        }
        else
        {
            localEuler = new Vector3(90f, pp.eulerAngles.y + 90, 0);
        }

        switch (_type)
        {
            // Forward shots start at their hand object's world X and Z at height 1; Gatlin fire
            // moves each axis randomly by up to 0.5.
            case EArrowDirectionType.Forward:
                float xx = arrowDic[index].position.x;
                float yy = 1f; //所有箭的高度
                float zz = arrowDic[index].position.z;

                if (autoType == ESkillType.Barrage_Gatlin)
                {
                    xx = xx + Random.Range(-0.5f, 0.5f);
                    yy = yy + Random.Range(-0.5f, 0.5f);
                    zz = zz + Random.Range(-0.5f, 0.5f);
                }

                arrowObj.transform.position = new Vector3(xx, yy, zz);
                break;
            case EArrowDirectionType.ForwardUp:
                localEuler = new Vector3(localEuler.x, localEuler.y - 45, localEuler.z);
                break;
            case EArrowDirectionType.ForwardDown:
                localEuler = new Vector3(localEuler.x, localEuler.y + 45, localEuler.z);
                break;
            case EArrowDirectionType.Backward:
                localEuler = new Vector3(localEuler.x, localEuler.y + 180, localEuler.z);
                float yy1 = (backwardCount - 1) * 0.3f / 2f - 0.3f * index;
                arrowObj.transform.localPosition = new Vector3(arrowObj.transform.localPosition.x, arrowObj.transform.localPosition.y, arrowObj.transform.localPosition.z + (yy1));
                break;
            case EArrowDirectionType.Up:
                localEuler = new Vector3(localEuler.x, localEuler.y - 90, localEuler.z);
                // Offsets lie on the local axes under ArrowObjects and centre each group: with
                // upCount 2 the two shots sit at 0.15 and -0.15.
                float yy2 = (upCount - 1) * 0.3f / 2f - 0.3f * index;
                arrowObj.transform.localPosition = new Vector3(arrowObj.transform.localPosition.x + (yy2), arrowObj.transform.localPosition.y, arrowObj.transform.localPosition.z);
                break;
            case EArrowDirectionType.Down:
                localEuler = new Vector3(localEuler.x, localEuler.y + 90, localEuler.z);
                float yy3 = (downCount - 1) * 0.3f / 2f - 0.3f * index;
                arrowObj.transform.localPosition = new Vector3(arrowObj.transform.localPosition.x + yy3, arrowObj.transform.localPosition.y, arrowObj.transform.localPosition.z);
                break;
        }

        arrowObj.transform.rotation = Quaternion.Euler(localEuler);
  

        // Speed is hitSpeed and range is distance, both read from PlayerEvent at spawn time.
        ArrowController ac = arrowObj.GetComponent<ArrowController>();
        ac.setForce(GetComponent<PlayerEvent>().hitSpeed);

        ac.distance = m_playerEvent.distance;

        // Radial piece n is moved 0.6 × (n + 1) along its local Y, so the pieces line up 0.6
        // apart. destroyTime comes from the skill's value1, or 3.5 s when the skill is not listed.
        if (_typePlayer == ESkillType.Change_Radial)
        {
            arrowObj.transform.Translate(0f, 0.6f * (radialNumber + 1), 0f);

            RadialDestroy radialDestroy = arrowObj.gameObject.AddComponent<RadialDestroy>();

            if (SkillManager.Instance.m_SkillList.ContainsKey((int)_typePlayer))
            {
                radialDestroy.destroyTime = SkillManager.Instance.m_SkillList[(int)_typePlayer].value1;
            }
            else
            {
                radialDestroy.destroyTime = 3.5f;
            }

            radialDestroy.path = path;
        }

        ac.hit = m_playerEvent.hit;

        //遍历技能出游击伤害
        float currentHp = m_hpController.getHP();
        float maxHp = m_hpController.MaxHP;

        // Mortal_Injury scales damage by (2·max − current)/max: full health gives 1×, max 100 with
        // current 40 gives 1.6×, and health near zero gives nearly 2×.
        if (m_skillController.m_currentSkillList.ContainsKey((int)ESkillType.Mortal_Injury))
        {
            ac.hit = m_playerEvent.hit * ((maxHp + maxHp - currentHp)/maxHp);
        }

        // The Move state is set last, after damage, owner and type.
        ac.setPlayer(transform);
        ac.setArrowType(_typePlayer);
        ac.setState(EArrowControl.Move);
    }

    /// <summary>
    /// Sends a radial piece to ArrowManager as a position and damage value instead of spawning it.
    /// The offset follows arrowParent's world yaw: yaw 90 with piece 0 gives +1 on X, and Z offsets
    /// are scaled by 0.7. Damage uses the same Mortal_Injury formula as createArrowOne.
    /// </summary>
    void createArrowOneRadial(EArrowDirectionType _type, int radialNumber)
    {
        Vector3 localEuler = arrowParent.eulerAngles;
        switch (_type)
        {
            case EArrowDirectionType.Forward:

                break;
            case EArrowDirectionType.Backward:
                localEuler = new Vector3(localEuler.x, localEuler.y + 180, localEuler.z);
                break;
            case EArrowDirectionType.Up:
                localEuler = new Vector3(localEuler.x, localEuler.y - 90, localEuler.z);
                break;
            case EArrowDirectionType.Down:
                localEuler = new Vector3(localEuler.x, localEuler.y + 90, localEuler.z);
                break;
        }

        float xx = 0f;
        float zz = 0f;
        xx = Mathf.Sin(localEuler.y * Mathf.PI / 180f);
        zz = Mathf.Cos(localEuler.y * Mathf.PI / 180f);

        float _hit = m_playerEvent.hit;
        float currentHp = m_hpController.getHP();
        float maxHp = m_hpController.MaxHP;

        if (m_skillController.m_currentSkillList.ContainsKey((int)ESkillType.Mortal_Injury))
        {
            _hit = m_playerEvent.hit * ((maxHp + maxHp - currentHp)/maxHp);
        }

        ArrowManager.Instance.uploadJson(transform.position.x + xx * (radialNumber + 1) * 1f, transform.position.z + zz * (radialNumber + 1) * 0.7f, _hit, ESkillType.Change_Radial);
    }

    /// <summary>
    /// Maps a weapon type to its arrowImage prefab; any type not listed keeps PlayerEvent.getPath.
    /// </summary>
    string changeArrowImage(ESkillType arrowImage)
    {
        string path = m_playerEvent.getPath();

        switch (arrowImage)
        {
            case ESkillType.Change_Sickle:
                path = "prefab/arrowImage/arrow_sickle";
                break;
            case ESkillType.Change_FireBall:
                path = "prefab/arrowImage/arrow_fireball";
                break;
            case ESkillType.Change_Shuriken:
                path = "prefab/arrowImage/arrow_shuriken";
                break;
            case ESkillType.Change_Wave:
                path = "prefab/arrowImage/arrow_wave";
                break;
            case ESkillType.Change_Dumbbell:
                path = "prefab/arrowImage/arrow_dumbbell";
                break;
            case ESkillType.Change_Cross:
                path = "prefab/arrowImage/arrow_cross";
                break;
            case ESkillType.Change_Sword:
                path = "prefab/arrowImage/arrow_sword";
                break;
        }

        return path;
    }

    /// <summary>
    /// Hides the char_gong model for melee weapons and for nine hand types, and leaves it visible
    /// for the rest. It needs the char_gong child that check creates.
    /// </summary>
    void checkHandWeapon()
    {
        bool isShow = true;

        if (isMelee)
        {
            isShow = false;
        }

        if (handType == ESkillType.Change_LaserCannon)
        {
            isShow = false;
        }

        if (handType == ESkillType.Change_Shuriken)
        {
            isShow = false;
        }

        if (handType == ESkillType.Change_Sickle)
        {
            isShow = false;
        }
        if (handType == ESkillType.Change_Cross)
        {
            isShow = false;
        }
        if (handType == ESkillType.Change_Dumbbell)
        {
            isShow = false;
        }
        if (handType == ESkillType.Change_BombCircle)
        {
            isShow = false;
        }
        if (handType == ESkillType.Change_BombCross)
        {
            isShow = false;
        }
        if(handType == ESkillType.Change_FireBall)
        {
            isShow = false;
        }
        if (handType == ESkillType.Change_Radial)
        {
            isShow = false;
        }

        m_bodyCtrl.HandMask.transform.Find("char_gong").gameObject.SetActive(isShow);
    }

    /// <summary>
    /// Rebuilds the hand. Melee goes to changeMelee; otherwise the old hand objects are destroyed,
    /// forwardCount new ones are made from handPath, and updateArrowPos lays them out.
    /// </summary>
    public void updateArrow()
    {
        checkHandWeapon();

        if (isMelee)
        {
            changeMelee();
            return;
        }

        for (int i = 0; i < arrow.Count; i++)
        {
            Destroy(arrow[i].gameObject);
        }
        arrow.Clear();

        while (arrow.Count < forwardCount)
        {
            GameObject tt = Instantiate((Resources.Load(handPath))) as GameObject;

            // A sword hand object gets damage and its owner, with m_destroy and m_wallDestroy
            // turned off on its ArrowController.
            if (handType == ESkillType.Change_Sword)
            {
                ArrowController ac = tt.GetComponent<ArrowController>();

                ac.hit = m_playerEvent.hit;
                ac.setPlayer(transform);

                ac.m_destroy = false;
                ac.m_wallDestroy = false;
            }

            tt.transform.parent = arrowParent;
            tt.transform.localRotation = Quaternion.identity;
            tt.transform.localPosition = new Vector3(0, 0, 0);
            tt.transform.name = "arrow";
            arrow.Add(tt.transform);

            // getHandShow hides hand objects for radial players; the objects still exist, because
            // createArrowOne reads their pose.
            tt.SetActive(getHandShow());
        }

        updateArrowPos();
    }

    bool getHandShow()
    {
        if (m_playerEvent.arrowType == ESkillType.Change_Radial)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Up to two hand objects are spaced sideways 0.3 apart, so two sit at x = 0.15 and -0.15 times
    /// scaleRatio. More are fanned by angle with a step of 18 − count degrees, so three get 15, 0
    /// and -15. Each one is then moved 0.8 × scaleRatio along its own Y.
    /// </summary>
    void updateArrowPos()
    {
        if (arrow.Count <= 2)
        {
            for (int i = 0; i < arrow.Count; i++)
            {
                Transform tt = arrow[i];

                float l = 0.3f;
                float _x = (arrow.Count - 1) * l / 2f - l * i;
                _x = _x * scaleRatio;
                tt.localPosition = new Vector3(_x, -0.3f, 0f);
                tt.Translate(new Vector3(0, 1f, 0f) * 0.8f * scaleRatio);

            }
        }
        else
        {
            for (int i = 0; i < arrow.Count; i++)
            {
                Transform tt = arrow[i];
                tt.localPosition = new Vector3(0, -0.3f, 0);
                float a1 = 18f - (arrow.Count / 1);
                float _a = (arrow.Count - 1) * a1 / 2f - a1 * i;
                tt.localRotation = Quaternion.Euler(0, 0, _a);
                tt.Translate(new Vector3(0, 1f, 0f) * 0.8f * scaleRatio);
            }
        }
    }

    /// <summary>
    /// Lays out melee pieces in the order changeMelee counts them: forward, backward, the two
    /// diagonals, up, then down, with total as the running index. More than two forward pieces fan
    /// by 20 − forwardCount degrees, so four get 24, 8, -8 and -24.
    /// </summary>
    void updateArrowPosMelee()
    {
        float max_distace = 0f;
        if (meleeType == ESkillType.Melee_Sickle)
        {
            max_distace = 0f;
        }

        int total = 0;

        if (forwardCount <= 2)
        {
            for (int i = 0; i < forwardCount; i++)
            {
                Transform tt = arrow[i];

                float l = 0.6f;
                float _x = (forwardCount - 1) * l / 2f - l * i;
                _x = _x * scaleRatio;
                tt.localPosition = new Vector3(_x, 0f, 0f);
                tt.localRotation = Quaternion.Euler(0, 0, 0);
                tt.Translate(new Vector3(0f, 1f, 0f) * (max_distace * scaleRatio));

            }
        }
        else
        {
            for (int i = 0; i < forwardCount; i++)
            {
                Transform tt = arrow[i];
                tt.localPosition = Vector3.zero;
                float a1 = 20f - (forwardCount / 1);
                float _a = (forwardCount - 1) * a1 / 2f - a1 * i;
                tt.localRotation = Quaternion.Euler(0, 0, _a);
                tt.Translate(new Vector3(0f, 1f, 0f) * max_distace * scaleRatio);
            }
        }

        // total now points past the forward pieces; backward pieces take the same kind of fan,
        // turned by 180 degrees.
        total += forwardCount;

        //----------------------------------------

        for (int i = total; i < backwardCount + total; i++)
        {
            Transform tt = arrow[i];
            tt.localPosition = Vector3.zero;
            float a1 = 20f - (backwardCount / 1);

            float _a = (backwardCount - 1) * a1 / 2f - a1 * (i - total);
            tt.localRotation = Quaternion.Euler(0, 0, _a + 180);
            tt.Translate(new Vector3(0f, 1f, 0f) * max_distace * scaleRatio);
        }

        total += backwardCount;

        //----------------------------------------

        if (forward1Count > 0)
        {
            Transform tt = arrow[total];
            tt.localPosition = Vector3.zero;
            tt.localRotation = Quaternion.Euler(0, 0, 45);
            tt.Translate(new Vector3(0f, 1f, 0f) * max_distace * scaleRatio);
            total++;
        }

        if (forward2Count > 0)
        {
            Transform tt = arrow[total];
            tt.localPosition = Vector3.zero;
            tt.localRotation = Quaternion.Euler(0, 0, -45);
            tt.Translate(new Vector3(0f, 1f, 0f) * max_distace * scaleRatio);
            total++;
        }

        //----------------------------------------

        for (int i = total; i < upCount + total; i++)
        {
            Transform tt = arrow[i];
            tt.localPosition = Vector3.zero;
            float a1 = 20f - (backwardCount / 1);

            float _a = (upCount - 1) * a1 / 2f - a1 * (i - total);
            tt.localRotation = Quaternion.Euler(0, 0, _a + 90);
            tt.Translate(new Vector3(0f, 1f, 0f) * max_distace * scaleRatio);
        }

        total += upCount;

        //----------------------------------------

        for (int i = total; i < downCount + total; i++)
        {
            Transform tt = arrow[i];
            tt.localPosition = Vector3.zero;
            float a1 = 20f - (backwardCount / 1);

            float _a = (downCount - 1) * a1 / 2f - a1 * (i - total);
            tt.localRotation = Quaternion.Euler(0, 0, _a - 90);
            tt.Translate(new Vector3(0f, 1f, 0f) * max_distace * scaleRatio);
        }

        total += downCount;
    }

    /// <summary>
    /// Laser cannon, shuriken and fireball hand objects keep their visibility through cooldowns;
    /// all others are hidden while disabled.
    /// </summary>
    void show(bool isshow)
    {
        if (handType == ESkillType.Change_LaserCannon)
        {
            return;
        }

        if (handType == ESkillType.Change_Shuriken)
        {
            return;
        }

        if (handType == ESkillType.Change_FireBall)
        {
            return;
        }

        for (int i = 0; i < arrow.Count; i++)
        {
            arrow[i].gameObject.SetActive(isshow);
        }
    }

    /// <summary>
    /// Switches to the current handType; changHandArrow must run before updateArrow so that the
    /// rebuild loads the new handPath.
    /// </summary>
    public void changeArrow()
    {
        if (meleeType == ESkillType.Melee_LightSaber || meleeType == ESkillType.Melee_Fire)
        {
        }
        else
        {
            if (jiantou)
            {
                jiantou.gameObject.SetActive(true);
            }
        }

        if (jiantou)
        {
            jiantou.gameObject.SetActive(true);
        }

        for (int i = 0; i < arrow.Count; i++)
        {
            Destroy(arrow[i].gameObject);
        }
        arrow.Clear();

        checkHandWeapon();
        changHandArrow(handType);

        updateArrow();
    }

    public Vector2 getLastMove()
    {
        return new Vector2(lastX, lastZ);
    }

    /// <summary>
    /// Builds one melee piece per counted direction under arrowParent. Fire uses arrow_fire and the
    /// light saber uses char_guangjian, and both hide the marker. The sickle returns with the list
    /// empty, and detailMelee spawns its sickles on each swing.
    /// </summary>
    public void changeMelee()
    {
        int total = forwardCount + backwardCount + forward1Count + forward2Count + upCount + downCount;

        for (int i = 0; i < arrow.Count; i++)
        {
            Destroy(arrow[i].gameObject);
        }
        arrow.Clear();

        string path = "prefab/arrow/arrow_fire";
        switch (meleeType)
        {
            case ESkillType.Melee_Fire:
                if (jiantou && jiantou.gameObject.activeSelf)
                {
                    jiantou.gameObject.SetActive(false);
                }
                break;
            case ESkillType.Melee_LightSaber:
                path = "player/zhuangbei/char_guangjian";
                if (jiantou && jiantou.gameObject.activeSelf)
                {
                    jiantou.gameObject.SetActive(false);
                }
                break;
            case ESkillType.Melee_Sickle:
                return;
        }

        for (int i = 0; i < total; i++)
        {
            GameObject tt = Instantiate((Resources.Load(path))) as GameObject;
            ArrowController ac = tt.transform.GetComponent<ArrowController>();
            ac.hit = m_playerEvent.hit;
            ac.setPlayer(transform);
            tt.transform.parent = arrowParent;
            tt.transform.localRotation = Quaternion.identity;
            tt.transform.localPosition = new Vector3(0, 0, 0);

            // Piece length scales with range: distance twice distanceInit doubles the Y scale,
            // which is taken from the X scale.
            tt.transform.localScale = new Vector3(tt.transform.localScale.x, tt.transform.localScale.x * m_playerEvent.distance / PlayerEvent.distanceInit, 1);

            tt.transform.name = "arrow_fire_or_gj";
            tt.transform.parent = arrowParent;

            ac.isMelee = true;

            arrow.Add(tt.transform);
        }
        updateArrowPosMelee();
    }

    /// <summary>
    /// Starts one melee attack and returns false only for the sickle. The light saber starts a
    /// swing only from None, so extra presses do nothing until FixedUpdate finishes it; other melee
    /// types do nothing and return true.
    /// </summary>
    bool detailMelee()
    {
        if (meleeType == ESkillType.Melee_LightSaber)
        {
            if (lsState == ELightSaberState.None)
            {
                AudioManager.Instance.playSound("lightsaber", transform, 0.5f);
                lsIndex = 0;
                lsState = ELightSaberState.Forward;
                m_playerEvent.babyShoot();
                isUpdate = true;
            }
            return true;
        }
        else if (meleeType == ESkillType.Melee_Sickle)
        {      
            AudioManager.Instance.playSound("sickle_dumbbell_fly", transform, 0.5f);
            AudioManager.Instance.playSound("sickle", transform, 0.5f);

            m_playerEvent.babyShoot();

            // Sickles fan 15 degrees apart around each direction: three forward give 15, 0 and
            // -15; backward adds 180, up -90 and down +90. The spread of every group is computed
            // from forwardCount.
            for (int i = 0; i < forwardCount; i++)
            {
                float _x = (forwardCount - 1) * 15f / 2f - 15f * i;
                createBigSickle(_x);
            }
            for (int i = 0; i < backwardCount; i++)
            {
                float _x = (forwardCount - 1) * 15f / 2f - 15f * i;
                _x = _x + 180;
                createBigSickle(_x);
            }
            for (int i = 0; i < upCount; i++)
            {
                float _x = (forwardCount - 1) * 15f / 2f - 15f * i;
                _x = _x - 90f;
                createBigSickle(_x);
            }
            for (int i = 0; i < downCount; i++)
            {
                float _x = (forwardCount - 1) * 15f / 2f - 15f * i;
                _x = _x + 90f;
                createBigSickle(_x);
            }


            return false;
        }

        return true;
    }

    /// <summary>
    /// Places the sickle 0.7 along arrowParent's local Y, then rotates it around the player's
    /// position about world up by angle − 90 degrees. Damage is the hit value read in check.
    /// </summary>
    void createBigSickle(float angle)
    {
        GameObject tt = Instantiate((Resources.Load("prefab/arrow/arrow_bigsickle"))) as GameObject;

        tt.transform.parent = arrowParent;
        tt.transform.localRotation = Quaternion.identity;
        tt.transform.localPosition = new Vector3(0, 0, 0);

        tt.transform.localScale = Vector3.one * 2.5f;

        tt.transform.Translate(new Vector3(0f, 1f, 0f) * 0.7f);
        tt.transform.RotateAround(transform.position, Vector3.up, angle - 90);

        tt.transform.name = "bigsickle";

        ArrowController ac = tt.transform.GetComponent<ArrowController>();

        ac.hit = hit;
        ac.isMelee = true;
        ac.setPlayer(transform);
        ac.setState(EArrowControl.Move);
    }


    /// <summary>
    /// isUpdate is set by detailMelee for the light saber and by meleeQuanTaoUpdate; only the light
    /// saber is stepped here.
    /// </summary>
    void FixedUpdate()
    {
        if (!isUpdate)
        {
            return;
        }

        switch (meleeType)
        {
            case ESkillType.Melee_LightSaber:
                meleeLightSaberUpdate();
            break;
            case ESkillType.Melee_Sickle:
                break;
        }
    }

    /// <summary>
    /// Runs in fixed steps: ten push the melee pieces forward along their local Y at 15 units per
    /// second, and ten pull them back at the same speed. The state then resets and
    /// updateArrowPosMelee restores the layout. Time.deltaTime inside FixedUpdate is the fixed
    /// step.
    /// </summary>
    void meleeLightSaberUpdate()
    {
        if (lsState == ELightSaberState.Forward)
        {
            for (int i = 0; i < arrow.Count; i++)
            {
                arrow[i].transform.Translate(new Vector3(0f, 1f, 0f) * Time.deltaTime * 15f);
            }

            lsIndex++;
            if (lsIndex >= 10)
            {
                lsState = ELightSaberState.Backward;
            }
        }
        else if (lsState == ELightSaberState.Backward)
        {
            for (int i = 0; i < arrow.Count; i++)
            {
                arrow[i].transform.Translate(new Vector3(0f, 1f, 0f) * Time.deltaTime * -15f);
            }

            lsIndex++;
            if (lsIndex >= 20)
            {
                lsState = ELightSaberState.None;
                lsIndex = 0;
                isUpdate = false;
                updateArrowPosMelee();
            }
        }
    }

    /// <summary>
    /// A twenty-step sequence: for steps 1 to 10 the player moves along (lastX, lastZ) at 5 units
    /// per second. At step 10 sickle pieces are spawned, faded in over 0.1 s and laid out, and
    /// steps 11 to 16 push them forward. After step 20 they are destroyed, and while qtcontinue
    /// remains the sequence repeats with a trail.
    /// </summary>
    void meleeQuanTaoUpdate()
    {
        if (qtState == EQuanTaoState.Forward)
        {
            if (lsIndex < 20)
            {
                if (lsIndex < 10)
                {
                    float ax = lastX;
                    float az = lastZ;

                    transform.Translate(new Vector3(ax, 0, az) * Time.deltaTime * 5f);
                }

                lsIndex++;

                if (lsIndex == 10)
                {
                    int total = forwardCount + backwardCount + forward1Count + forward2Count + upCount + downCount;
                    for (int i = 0; i < total; i++)
                    {
                        GameObject tt = Instantiate((Resources.Load("prefab/arrow/arrow_bigsickle"))) as GameObject;
                        tt.transform.parent = arrowParent;
                        tt.transform.localRotation = Quaternion.identity;
                        tt.transform.localPosition = new Vector3(0, 0, 0);
                        tt.transform.localScale = Vector3.one * 0.6f;
                        tt.transform.name = "arrow";

                        ArrowController ac = tt.transform.GetComponent<ArrowController>();
                        ac.hit = m_playerEvent.hit;
                        ac.setPlayer(transform);
                        ac.isMelee = true;

                        arrow.Add(tt.transform);
                    }

                    for (int i = 0; i < arrow.Count; i++)
                    {
                        TweenAlpha ta = arrow[i].gameObject.AddComponent<TweenAlpha>();
                        ta.from = 0f;
                        ta.to = 1;
                        ta.duration = 0.1f;
                        ta.PlayForward();
                    }

                    updateArrowPosMelee();
                }

                if (lsIndex > 10 && lsIndex < 17)
                {
                    for (int i = 0; i < arrow.Count; i++)
                    {
                        arrow[i].Translate(new Vector3(0f, 1f, 0f) * Time.deltaTime * 5f);
                    }
                }

            }
            else
            {
                lsIndex = 0;
                isUpdate = false;


                for (int i = 0; i < arrow.Count; i++)
                {
                    Destroy(arrow[i].gameObject);
                }
                arrow.Clear();


                if (qtcontinue > 0)
                {
                    qtcontinue--;
                    qtState = EQuanTaoState.Forward;
                    isUpdate = true;
                    createTrail();
                }
                else
                {
                    qtState = EQuanTaoState.None;
                    destroyTrail();
                }
            }
        }
    }

    /// <summary>
    /// Removes any existing player_trail first, then attaches a new one at the player's origin.
    /// </summary>
    void createTrail()
    {
        destroyTrail();

        GameObject trail = Instantiate(Resources.Load("player/player_trail"), Vector3.zero, Quaternion.identity) as GameObject;
        trail.transform.parent = transform;
        trail.transform.name = "player_trail";
        trail.transform.localPosition = Vector3.zero;
    }

    void destroyTrail()
    {
        Transform trail = transform.Find("player_trail");
        if (trail)
        {
            Destroy(trail.gameObject);
        }
    }

    /// <summary>
    /// Replaces the marker sprite with the whole sightglass texture, pivot centred, and enlarges
    /// the marker 1.5×; this applies only to the local player with a marker.
    /// </summary>
    public void changeSightGlass()
    {
        if (m_playerEvent.playerType == EPlayerType.ePlayer && jiantou)
        {
            SpriteRenderer render = jiantou.GetComponent<SpriteRenderer>();
            Texture2D t1 = (Texture2D)Resources.Load("player/gong/sightglass");
            Sprite s1 = Sprite.Create(t1, new Rect(0, 0, t1.width, t1.height), new Vector2(0.5f, 0.5f));

            render.sprite = s1;

            jiantou.localScale = Vector3.one * 1.5f;
        }
    }

    /// <summary>
    /// Runs an attack without joystick input. It is skipped while the object is inactive; melee
    /// goes through detailMelee, and ranged weapons fire createArrows1 volleys along pp's current
    /// aim without starting a cooldown.
    /// </summary>
    public void onNetAttack()
    {
        if (!gameObject.activeSelf)
        {
            return;
        }

        if (isMelee)
        {
            detailMelee();
        }
        else
        {
            StartCoroutine(createArrows1(0f));
        }
    }

    /// <summary>
    /// Sets only handType and handPath; the hand changes when updateArrow next runs, for example
    /// through changeArrow. BombCross shares the bomb circle prefab, and any type not listed, Gong
    /// included, uses the plain arrow.
    /// </summary>
    public void changHandArrow(ESkillType type = ESkillType.Gong)
    {
        handType = type;


        switch (type)
        {
            case ESkillType.Change_Dumbbell:
                handPath = "prefab/arrowhand/arrow_dumbbell";
                break;
            case ESkillType.Change_Shuriken:
                handPath = "prefab/arrowhand/arrow_shuriken";
                break;
            case ESkillType.Change_LaserCannon:
                handPath = "player/zhuangbei/char_qiang";
                break;
            case ESkillType.Change_Sickle:
                handPath = "prefab/arrowhand/arrow_sickle";
                break;
            case ESkillType.Change_Cross:
                handPath = "prefab/arrowhand/arrow_cross";
                break;
            case ESkillType.Change_Track:
                handPath = "prefab/arrowhand/arrow_genzong";
                break;
            case ESkillType.Change_Boomerang:
                handPath = "prefab/arrowhand/arrow_huixuan";
                break;
            case ESkillType.Change_Sniper:
                handPath = "prefab/arrowhand/arrow_juji";
                break;
            case ESkillType.Change_Sword:
                handPath = "prefab/arrowhand/arrow_sword";
               
                    if (jiantou)
                    {
                        jiantou.gameObject.SetActive(true);
                    }
                
                break;
            case ESkillType.Change_BombCircle:
                handPath = "prefab/arrowhand/arrow_bombcircle";
                break;
            case ESkillType.Change_BombCross:
                handPath = "prefab/arrowhand/arrow_bombcircle";
                break;
            case ESkillType.Change_FireBall:
                handPath = "prefab/arrowhand/arrow_fireball";
                break;
            default:
                handPath = "prefab/arrowhand/arrow";
                break;
        }
    }

    public Vector3 getCurrentRotation()
    {
        return pp.localRotation.eulerAngles;
    }
}
