/*
 * Drives a pet that trails its owner and fires single arrows along the yaw of the owner's "pp"
 * child. Start reads range, arrow force, damage and scale from the Pet_DirectionSameBaby skill
 * entry. FixedUpdate steers the pet toward a jittered point beside the owner and, once auto-fire
 * is latched, calls shoot on a timer, while OnShoot fires on demand. shoot shares
 * shootCurrentTime, rotateCurrentTime and the m_angle fields with the movement code, and stores
 * the angle and timestamp used for sync. On remote copies in online play, FixedUpdate and OnShoot
 * do nothing, and OnNetMove and OnNetShoot replay synced state.
 */
using UnityEngine;

public class BabyDirectionSame : BabyBase
{
    float distance;
    float hitspeed;
    float hit;
    float scale;
    
    Transform m_tran;
    float m_min = 1;
    float m_max = 2;
    
    /// <summary>
    /// Chase speed in units per second: it grows by speeda each physics step up to speedmax and
    /// drops to 0 when the pet arrives. Starting from 1, it reaches 5 after 40 steps.
    /// </summary>
    float speed = 1;
    float speeda = 0.1f;
    float speedmax = 5;
   
	// Use this for initialization
	void Start()
    {
        distance = Singleton<SkillManager>.Instance.m_SkillList[(int)ESkillType.Pet_DirectionSameBaby].value1;
        hitspeed = Singleton<SkillManager>.Instance.m_SkillList[(int)ESkillType.Pet_DirectionSameBaby].value2;
        hit = Singleton<SkillManager>.Instance.m_SkillList[(int)ESkillType.Pet_DirectionSameBaby].value3;
        scale = Singleton<SkillManager>.Instance.m_SkillList[(int)ESkillType.Pet_DirectionSameBaby].value4;
    }
	void OnDestroy()
	{
	}
    public override void OnShoot()
    {
        // Remote pets in online play get their shots only through OnNetShoot.
        if (!m_isPlayer && Singleton<GameValues>.Instance.OnNet)
        {
            return;
        }
        // If the owner's arrow event has an auto type or Melee_Fire, this call only latches
        // auto-fire, and FixedUpdate then shoots on its timer.
        if (m_arrowEvent.autoType != ESkillType.TYPE_END || m_arrowEvent.meleeType == ESkillType.Melee_Fire)
        {
            autoShooter = true;
            return;
        }
        shoot();
        // Angle and timestamp are refreshed only when shoot() fired this frame, so no timestamp
        // is synced without an arrow behind it.
        if (Singleton<GameValues>.Instance.OnNet && shootCurrentTime == Time.time)
        {
            m_angle = parentPlayer.Find("pp").eulerAngles.y;
            m_angleX = Mathf.Cos(m_angle * Mathf.PI / 180);
            m_angleY = Mathf.Sin(m_angle * Mathf.PI / 180);
            m_shootTime = NetUtil.GetTimeStamp() - Singleton<TempNetData>.Instance.enterRoomTime + Singleton<TempNetData>.Instance.herosList.enterRoomTime;
        }
    }
    void shoot()
    {
        // Fires at most once per shootUpdateTime seconds. Setting rotateCurrentTime here holds the
        // sprite on the shot direction for rotateUpdateTime before steering may turn it again.
        if (Time.time - shootCurrentTime > shootUpdateTime)
        {
            m_angle = parentPlayer.Find("pp").eulerAngles.y;
            m_angleX = Mathf.Cos(m_angle * Mathf.PI / 180);
            m_angleY = Mathf.Sin(m_angle * Mathf.PI / 180);
            createArrow(m_angle);
            changeSprite(m_angle - 90);
            rotateCurrentTime = Time.time;
            shootCurrentTime = Time.time;
            if (Singleton<GameValues>.Instance.OnNet)
            {
                // The timestamp is the local clock minus the local room-entry time plus
                // herosList.enterRoomTime, which rebases it onto the other entry time.
                m_shootTime = NetUtil.GetTimeStamp() - Singleton<TempNetData>.Instance.enterRoomTime + Singleton<TempNetData>.Instance.herosList.enterRoomTime;
            }
        }
    }

    public override void OnMove()
    {
    }   
	void FixedUpdate ()
    {
        if (!parentPlayer)
        {
            Destroy(gameObject);
            return;
        }
        if (!m_isPlayer && Singleton<GameValues>.Instance.OnNet)
        {
            return;
        }
        if (!autoShooter)
        {
            if (m_arrowEvent.autoType != ESkillType.TYPE_END || m_arrowEvent.meleeType == ESkillType.Melee_Fire)
            {
                autoShooter = true;
            }
        }
        // Offset to the goal point, which sits at owner + (0.5 + randomx, -0.5 + randomz).
        // Example: owner at (0,0), pet at (2,0), no jitter: dx = -1.5, dz = -0.5, dr ≈ 1.58, so
        // the pet moves along (-0.95, -0.32).
        float dx = parentPlayer.localPosition.x - transform.localPosition.x + 0.5f + randomx;
        float dz = parentPlayer.localPosition.z - transform.localPosition.z - 0.5f + randomz;

        float dr = Mathf.Sqrt(dx * dx + dz * dz);

        float nx = dx / dr;
        float nz = dz / dr;

        if (dr > 1)
        {
            // New jitter is drawn only while chasing, and only when the stored value is 0. It
            // shifts the goal from the next step on and is cleared on arrival, so each chase gets
            // fresh offsets.
            if (randomx == 0)
            {
                randomx = Random.Range(-0.5f, 0.5f);
            }
            if (randomz == 0)
            {
                randomz = Random.Range(-0.5f, 0.5f);
            }
            transform.localPosition = new Vector3(transform.localPosition.x + (nx * speed * Time.deltaTime), transform.localPosition.y, transform.localPosition.z + (nz * speed * Time.deltaTime));
            // 旋转图片
            if (Time.time - rotateCurrentTime > rotateUpdateTime)
            {
                float angle = 540 - Utils.getAngle(dx, dz);
                changeSprite(angle);
            }
            speed += speeda;
            if (speed > speedmax)
            {
                speed = speedmax;
            }
        }
        else
        {
            // Within 1 unit the pet stops. Because speed is used before it is increased, the first
            // step of the next chase moves at speed 0.
            speed = 0;
            randomx = 0;
            randomz = 0;
        }
        
        // 射击
        if (autoShooter)
        {
            shoot();
        }
        updateJsonData();
    }
    /// <summary>
    /// Spawns one arrow at the pet's position under the shared ArrowObjects, tilted 90 degrees on X
    /// with Y = angle + 90. setState(Move) comes last, after force, range, damage, owner and types
    /// are set.
    /// </summary>
    void createArrow(float angle)
    {
        string name = "prefab/arrow/arrow";
        GameObject arrow = Instantiate(Resources.Load(name), Vector3.zero, Quaternion.identity) as GameObject;
        arrow.GetComponent<ArrowController>().setForce(hitspeed);
        arrow.GetComponent<ArrowController>().distance = distance;
        arrow.GetComponent<ArrowController>().hit = hit;
        arrow.GetComponent<ArrowController>().setPlayer(parentPlayer, true);
        arrow.transform.parent = Singleton<GameValues>.Instance.ArrowObjects.transform;
        arrow.transform.position = transform.position;
        arrow.transform.name = "baby";
        arrow.transform.localRotation = Quaternion.Euler(90, angle + 90, 0);
        arrow.GetComponent<ArrowController>().setArrowType(ESkillType.TYPE_END);
        arrow.GetComponent<ArrowController>().setArrowImageType(ESkillType.TYPE_END);
        arrow.GetComponent<ArrowController>().setTrajectory(ESkillType.TYPE_END);
        arrow.GetComponent<ArrowController>().setState(EArrowControl.Move);
    }  
    void modifyPosition()
    {
        if (transform.localPosition.x < -m_max)
        {
            transform.localPosition = new Vector3(-m_max, transform.localPosition.y, transform.localPosition.z);
        }
        else if (transform.localPosition.x > m_max)
        {
            transform.localPosition = new Vector3(m_max, transform.localPosition.y, transform.localPosition.z);
        }
        if (transform.localPosition.z < -m_max)
        {
            transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, -m_max);
        }
        else if (transform.localPosition.z > m_max)
        {
            transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, m_max);
        }
    }

    public override void OnNetMove(float x, float z, float vx, float vy)
    {
        transform.localPosition = new Vector3(x, transform.localPosition.y, z);
        float angle = Utils.getAngle(vx, vy);
        changeSprite(angle);
    }

    /// <summary>
    /// Fires only when the synced timestamp differs from the last one seen, so repeated updates for
    /// the same shot make one arrow.
    /// </summary>
    public override void OnNetShoot(long shootTime, float shootAngle)
    {
        if (m_shootTime == shootTime)
        {
            return;
        }
        m_shootTime = shootTime;
        createArrow(shootAngle);
    }
}
