/*
 * A pet that trails its owner and periodically fires a circle-bomb arrow at the nearest other
 * object. Start reads its firing interval, range, damage and scale from the Pet_BombCircle skill
 * entry. On the owning client, each FixedUpdate moves it toward a point offset from the owner and
 * fires once the interval has passed and a target is found. It then refreshes the network
 * snapshot. Remote copies only follow OnNetMove and OnNetShoot.
 */
using UnityEngine;
using System.Collections.Generic;

public class BabyBombCircle : BabyBase
{
	string animateStr = string.Empty;

	float m_max = 2f;
	float speed = 1;
	float speeda = 0.1f;
	float speedmax = 5f;
	float distance;
	float hit;
	float scale;

	public BabyBombCircle()
	{
	}

	void Start()
	{
		shootUpdateTime = Singleton<SkillManager>.Instance.m_SkillList[(int)ESkillType.Pet_BombCircle].value1;
		// A random start in [0, interval) spreads out the first shot, which comes once Time.time
		// exceeds this value plus the interval.
		shootCurrentTime = Random.Range(0f, shootUpdateTime);

		distance = Singleton<SkillManager>.Instance.m_SkillList[(int)ESkillType.Pet_BombCircle].value2;
		hit = Singleton<SkillManager>.Instance.m_SkillList[(int)ESkillType.Pet_BombCircle].value3;
		scale = Singleton<SkillManager>.Instance.m_SkillList[(int)ESkillType.Pet_BombCircle].value4;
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
			GameObject.Destroy(gameObject);
			return;
		}

		// Online, a pet owned by someone else is moved only by network calls.
		if (!m_isPlayer && Singleton<GameValues>.Instance.OnNet)
			return;

		// The aim point is the owner's position shifted by 0.5 on both X and Z.
		float parentx = parentPlayer.localPosition.x - transform.localPosition.x + 0.5f;
		float parenty = parentPlayer.localPosition.z - transform.localPosition.z + 0.5f;

		// Only used to divide when above 1, so a zero distance never reaches the movement.
		float parentDistance = Mathf.Sqrt(parentx * parentx + parenty * parenty);
		float nx = parentx / parentDistance;
		float ny = parenty / parentDistance;

		if (parentDistance > 1.0f)		// 如果离父类的距离大于1.0f，就可以跟进，否则不动视为站立不动
		{
			transform.localPosition = new Vector3(transform.localPosition.x + nx * speed * Time.deltaTime, transform.localPosition.y, transform.localPosition.z + ny * speed * Time.deltaTime);
			// Speed grows by 0.1 per fixed step up to 5. After a stop it restarts from 0, so it
			// takes 50 steps to reach full speed.
			speed += speeda;
			if (speed > speedmax)
				speed = speedmax;

            // 旋转朝向
            if (Time.time - rotateCurrentTime > rotateUpdateTime)
            {
                // rotateCurrentTime is only set when firing, so the pet keeps facing its shot for
                // one second before turning back toward the owner.
                float angle = 540 - Utils.getAngle(parentx, parenty);
                changeSprite(angle);
            }
		}
		else
		{
			speed = 0f;
		}

		if (Time.time - shootCurrentTime > shootUpdateTime)
		{
			if (findTarget())
			{
				float roateAngle = Utils.getAngle(target.localPosition.x - transform.localPosition.x, target.localPosition.z - transform.localPosition.z);
                // Each shot is spread randomly by up to 15 degrees either side of the target
                // direction.
                roateAngle += Random.Range(-15f, 15f);
                
                if (Singleton<GameValues>.Instance.OnNet)
                {
                    m_angle = roateAngle;
                    m_angleX = Mathf.Cos(m_angle * Mathf.PI / 180.0f);
                    m_angleY = Mathf.Sin(m_angle * Mathf.PI / 180.0f);
                    // The shot time is the local timestamp shifted by the difference between the
                    // server's and the local room-entry times.
                    m_shootTime = NetUtil.GetTimeStamp() - Singleton<TempNetData>.Instance.enterRoomTime + Singleton<TempNetData>.Instance.herosList.enterRoomTime;
                }

                rotateCurrentTime = Time.time;

				// The local client creates the arrow here; remote clients create theirs in
				// OnNetShoot.
				createArrow(roateAngle);
				changeSprite(roateAngle);
			}

			shootCurrentTime = Time.time;
		}

		updateJsonData();
	}

	void createArrow(float angle)
	{
		string arrowPrefab = "prefab/arrow/arrow_bombcircle";
		// Loads and instantiates the prefab on every shot.
		GameObject arrow = (GameObject)(Instantiate(Resources.Load(arrowPrefab),Vector3.zero, Quaternion.identity));
		// The arrow flies at half the owner's hitSpeed and is destroyed after 3.5 seconds without
		// fading.
		arrow.GetComponent<ArrowController>().setForce(m_playerEvent.hitSpeed * 0.5f);
		arrow.GetComponent<ArrowController>().distance = distance;
		arrow.GetComponent<ArrowController>().hit = hit;
		arrow.GetComponent<ArrowController>().setPlayer(parentPlayer, true);
		arrow.transform.parent = Singleton<GameValues>.Instance.ArrowObjects.transform;
		// Multiplies the prefab's own scale rather than replacing it.
		arrow.transform.localScale = arrow.transform.localScale * scale;
		arrow.transform.rotation = Quaternion.Euler(90, 0, angle);
		arrow.transform.position = transform.position;
		arrow.transform.name = "babyBombCircle";
		AutoDestroy des = arrow.gameObject.AddComponent<AutoDestroy>();
		des.fadeOut = false;
		des.destroyTime = 3.5f;
		arrow.GetComponent<ArrowController>().setArrowType(ESkillType.Change_BombCircle);
		arrow.GetComponent<ArrowController>().setArrowImageType(ESkillType.TYPE_END);
		arrow.GetComponent<ArrowController>().setTrajectory(ESkillType.TYPE_END);
		arrow.GetComponent<ArrowController>().setState(EArrowControl.Move);

	}

	bool findTarget()
	{
		// Between searches the cached target is reused; Unity's null test on it turns false once
		// that object is destroyed.
		if (Time.time - findCurrentTime < GameValues.g_FindTime)
			return target != null;
		findCurrentTime = Time.time;

		float targetDistance = 100f;
		Vector3 temPosition = new Vector3(transform.localPosition.x, 0f, transform.localPosition.z);
		target = null;
		List<GameObject> buildEnemys = Singleton<AIManager>.Instance.getAllObjs();
		for (int i = 0; i < buildEnemys.Count; i++)
		{
			GameObject go = buildEnemys[i];
			if (!go)
				continue;
			if (!parentPlayer)
				continue;
			// The owner itself is never chosen.
			if (go.transform != parentPlayer)
			{
				Vector3 otherPos = new Vector3(go.transform.localPosition.x, 0f, go.transform.localPosition.z);
				float distance = Vector3.Distance(temPosition, otherPos);
				// Picks the nearest object other than the owner within findDistance (8);
				// targetDistance starts at 100 as an upper bound.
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

	#region Net
	public override void OnNetMove(float x, float z, float vx, float vy)
	{
		// Height is kept; only X and Z come from the network.
		transform.localPosition = new Vector3(x, transform.localPosition.y, z);
		
		float angle = Utils.getAngle(vx, vy);
		changeSprite(angle);
	}

	public override void OnNetShoot(long shootTime, float shootAngle)
	{
		// A repeat of the last timestamp is ignored, so each remote shot spawns one arrow.
		if (m_shootTime == shootTime)
			return;
		m_shootTime = shootTime;
		createArrow(shootAngle);
	}
	#endregion
}
