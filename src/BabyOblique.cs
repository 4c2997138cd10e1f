/*
 * Runs a pet that follows its owner and fires a pair of fireballs 45 degrees either side of the
 * yaw of the owner's "pp" child. Start reads range, damage and scale from the Pet_ObliqueBaby
 * skill entry. FixedUpdate steers toward a jittered point at owner + (-0.5, +0.5) and fires on the
 * shoot timer once auto-fire is latched, while OnShoot fires on demand. Only the center angle and
 * a timestamp are stored for sync, and OnNetShoot rebuilds both arrows from that center on remote
 * copies.
 */
using UnityEngine;

public class BabyOblique : BabyBase
{
    float distance;
    float hit;
    float scale;
    
    float m_min = 1;
    float m_max = 2;
    
    float speed = 1;
    float speeda = 0.1f;
    float speedmax = 5;
    // Use this for initialization
    void Start()
    {
        distance = Singleton<SkillManager>.Instance.m_SkillList[(int)ESkillType.Pet_ObliqueBaby].value1;
        hit = Singleton<SkillManager>.Instance.m_SkillList[(int)ESkillType.Pet_ObliqueBaby].value2;
        scale = Singleton<SkillManager>.Instance.m_SkillList[(int)ESkillType.Pet_ObliqueBaby].value3;


    }
    void OnDestroy()
    {
    }
    public override void OnShoot()
    {
        if (!m_isPlayer && Singleton<GameValues>.Instance.OnNet)
        {
            return;
        }
        if (m_arrowEvent.autoType != ESkillType.TYPE_END || m_arrowEvent.meleeType == ESkillType.Melee_Fire)
        {
            autoShooter = true;
            return;
        }
        shoot();
        
    }
    void shoot()
    {
        if (Time.time - shootCurrentTime > shootUpdateTime)
        {
            m_angle = parentPlayer.Find("pp").eulerAngles.y;
            // Both arrows share one shot time. For example, a yaw of 90 gives arrows at 45 and
            // 135.
            createArrow(m_angle - 45);
            createArrow(m_angle + 45);
            rotateCurrentTime = Time.time;
            shootCurrentTime = Time.time;

            // m_angle holds the center yaw in every mode, but its cos, its sin and the timestamp
            // are refreshed only in online play.
            if (Singleton<GameValues>.Instance.OnNet)
            {
                m_angleX = Mathf.Cos(m_angle * Mathf.PI / 180);
                m_angleY = Mathf.Sin(m_angle * Mathf.PI / 180);
                m_shootTime = NetUtil.GetTimeStamp() - Singleton<TempNetData>.Instance.enterRoomTime + Singleton<TempNetData>.Instance.herosList.enterRoomTime;
            }
        }
    }

    public override void OnMove()
    {
    }   
    void FixedUpdate()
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
                // On the step that latches auto-fire, the method returns at once, so that step has
                // no movement, no shot and no updateJsonData call.
                return;
            }
        }

        // The goal is owner + (-0.5 + randomx, 0.5 + randomz). Example: owner (0,0), pet (-3,1),
        // no jitter: dx = 2.5, dz = -0.5, dr ≈ 2.55, so the pet moves along (0.98, -0.20).
        float dx = parentPlayer.localPosition.x - transform.localPosition.x - 0.5f + randomx;
        float dz = parentPlayer.localPosition.z - transform.localPosition.z + 0.5f + randomz;
        
        float dr = Mathf.Sqrt(dx * dx + dz * dz);

        float nx = dx / dr;
        float nz = dz / dr;

        // The arrival radius is 1 unit. Inside it, speed and jitter reset, so the next chase
        // starts from speed 0 with fresh offsets.
        if (dr > 1)
        {
            if (randomx == 0)
            {
                randomx = Random.Range(-0.5f, 0.5f);
            }
            if (randomz == 0)
            {
                randomz = Random.Range(-0.5f, 0.5f);
            }
            transform.localPosition = new Vector3(transform.localPosition.x + (nx * speed * Time.deltaTime), transform.localPosition.y, transform.localPosition.z + (nz * speed * Time.deltaTime));
            speed += speeda;
            if (speed > speedmax)
            {
                speed = speedmax;
            }
            // 旋转图片
            if (Time.time - rotateCurrentTime > rotateUpdateTime)
            {
                float angle = 540 - Utils.getAngle(dx, dz);
                changeSprite(angle);
            }
        }
        else
        {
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
    void createArrow(float angle)
    {
        string name = "prefab/arrowImage/arrow_fireball";
        GameObject arrow = Instantiate(Resources.Load(name), Vector3.zero, Quaternion.identity) as GameObject;
        // Force is half the owner's hitSpeed, read as each arrow is made.
        arrow.GetComponent<ArrowController>().setForce(m_playerEvent.hitSpeed * 0.5f);
		arrow.GetComponent<ArrowController>().distance = distance;
		arrow.GetComponent<ArrowController>().hit = hit;
        arrow.GetComponent<ArrowController>().setPlayer(parentPlayer, true);
        arrow.transform.parent = Singleton<GameValues>.Instance.ArrowObjects.transform;
        arrow.transform.localScale = arrow.transform.localScale * scale;
        arrow.transform.position = transform.position;
        arrow.transform.name = "baby";
        // The ±45 offset is already included in angle; X is tilted 90 degrees and Y is set to
        // angle + 90.
        arrow.transform.localRotation = Quaternion.Euler(90, angle +90, 0);
        arrow.GetComponent<ArrowController>().setArrowType(ESkillType.Change_FireBall);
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

    public override void OnNetShoot(long shootTime, float shootAngle)
    {
        // Otherwise both arrows are rebuilt around the synced center angle with the same ±45 split
        // that shoot uses.
        if (m_shootTime == shootTime || shootTime == 0)
        {
            return;
        }
        m_shootTime = shootTime;
        createArrow(shootAngle - 45);
        createArrow(shootAngle + 45);
    }
}
