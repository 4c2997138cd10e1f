/*
 * Runs a pet that follows its owner and throws shurikens at the nearest other object from
 * AIManager, instead of following the owner's aim. Start reads the fire interval, range, damage
 * and scale from the Pet_Shuriken skill entry, overwriting shootUpdateTime. Each FixedUpdate moves
 * the pet toward owner + (0.5 + randomx, randomz), then on the fire timer calls findTarget.
 * findTarget rescans at most once per GameValues.g_FindTime and otherwise returns the cached
 * result. OnShoot does nothing, so firing comes only from this timer; remote copies in online play
 * are driven by OnNetMove and OnNetShoot.
 */
using UnityEngine;
using System.Collections.Generic;

public class BabyShuriken : BabyBase
{
    float distance;
    float hit;
    float scale;
    /// <summary>
    /// The half-width modifyPosition uses to clamp local x and z to the range -2 to 2.
    /// </summary>
    float m_max = 2;

    float speed = 1;
    float speeda = 0.1f;
    float speedmax = 5;

    // Use this for initialization
    void Start()
    {
        shootUpdateTime = Singleton<SkillManager>.Instance.m_SkillList[(int)ESkillType.Pet_Shuriken].value1;
        distance = Singleton<SkillManager>.Instance.m_SkillList[(int)ESkillType.Pet_Shuriken].value2;
        hit = Singleton<SkillManager>.Instance.m_SkillList[(int)ESkillType.Pet_Shuriken].value3;
        scale = Singleton<SkillManager>.Instance.m_SkillList[(int)ESkillType.Pet_Shuriken].value4;
    }
    void OnDestroy()
    {
    }
    public override void OnShoot()
    {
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

        // Example: owner (0,0), pet (0,-2), no jitter: dx = 0.5, dz = 2, dr ≈ 2.06, so the pet
        // moves along (0.24, 0.97).
        float dx = parentPlayer.localPosition.x - transform.localPosition.x + 0.5f + randomx;
        float dz = parentPlayer.localPosition.z - transform.localPosition.z + randomz;

        float dr = Mathf.Sqrt(dx * dx + dz * dz);

        float nx = dx / dr;
        float nz = dz / dr;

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
        if (Time.time - shootCurrentTime > shootUpdateTime)
        {
            if (findTarget())
            {
                // The aim comes from the XZ offset to the target. The same angle orients both the
                // arrow and the sprite, and in online play it is stored with its cos, its sin and
                // a rebased timestamp.
                float angle = Utils.getAngle(target.localPosition.x - transform.localPosition.x, target.localPosition.z - transform.localPosition.z);
                createArrow(angle);
                changeSprite(angle);
                if (Singleton<GameValues>.Instance.OnNet)
                {
                    m_angle = angle;
                    m_angleX = Mathf.Cos(m_angle * Mathf.PI / 180);
                    m_angleY = Mathf.Sin(m_angle * Mathf.PI / 180);
                    m_shootTime = NetUtil.GetTimeStamp() - Singleton<TempNetData>.Instance.enterRoomTime + Singleton<TempNetData>.Instance.herosList.enterRoomTime;
                }
            }
            rotateCurrentTime = Time.time;
            shootCurrentTime = Time.time;
        }

        updateJsonData();
    }
    void createArrow(float angle)
    {
        string name = "prefab/arrowImage/arrow_shuriken";
        GameObject arrow = Instantiate(Resources.Load(name), Vector3.zero, Quaternion.identity) as GameObject;
        arrow.GetComponent<ArrowController>().setForce(m_playerEvent.hitSpeed * 0.5f);
		arrow.GetComponent<ArrowController>().distance = distance;
		arrow.GetComponent<ArrowController>().hit = hit;
        arrow.GetComponent<ArrowController>().setPlayer(parentPlayer, true);
        arrow.transform.parent = Singleton<GameValues>.Instance.ArrowObjects.transform;
        arrow.transform.localScale = arrow.transform.localScale * scale;
        // Here the angle goes into the Z rotation, while X is tilted 90 degrees and Y stays 0.
        arrow.transform.localRotation = Quaternion.Euler(90, 0, angle);
        arrow.transform.localPosition = transform.position;
        arrow.transform.name = "babyShuriken";
        arrow.GetComponent<ArrowController>().setArrowType(ESkillType.TYPE_END);
        // The shuriken look comes from the image type; the arrow type stays TYPE_END.
        arrow.GetComponent<ArrowController>().setArrowImageType(ESkillType.Change_Shuriken);
        arrow.GetComponent<ArrowController>().setTrajectory(ESkillType.TYPE_END);
        arrow.GetComponent<ArrowController>().setState(EArrowControl.Move);        
    }

    bool findTarget()
    {
        // Within g_FindTime of the last scan, the previous target is reported without rechecking
        // its distance.
        if (Time.time - findCurrentTime < GameValues.g_FindTime)
        {
            return target != null;
        }
        findCurrentTime = Time.time;
        // The start value of 100 caps the search even if findDistance is larger, since a candidate
        // must beat both the best so far and findDistance. Example: objects at 3 and 5 with
        // findDistance 4 pick the one at 3; with findDistance 2 none is picked and target stays
        // null.
        float targetDistance = 100;
        // Distances ignore height, because y is zeroed on both points.
        Vector3 self = new Vector3(transform.localPosition.x, 0, transform.localPosition.z);
        target = null;
        List<GameObject> list = Singleton<AIManager>.Instance.getAllObjs();
        for (int i = 0; i < list.Count; i++)
        {
            GameObject go = list[i];
            if (!go)
            {
                continue;
            }
            if (!parentPlayer)
            {
                continue;
            }
            // The owner's own transform is excluded from the candidates.
            if (go.transform != parentPlayer)
            {
                Vector3 otherPos = new Vector3(go.transform.localPosition.x, 0, go.transform.localPosition.z);
                float distance = Vector3.Distance(self, otherPos);
                if (targetDistance > distance && distance < findDistance)
                {
                    targetDistance = distance;
                    target = go.transform;
                }
            }
        }
        return target != null;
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
        if (m_shootTime == shootTime)
        {
            return;
        }
        // The synced angle is the aim toward the target and is used as is.
        m_shootTime = shootTime;
        createArrow(shootAngle);
    }
}
