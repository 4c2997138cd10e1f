/*
 * Trails its owner and fires sickle projectiles: FixedUpdate steers toward a jittered point beside
 * parentPlayer, and at each shoot interval findTarget picks the nearest enemy and createArrow
 * spawns a projectile aimed at it. Online, only the instance with m_isPlayer set runs that loop.
 * Other copies are placed and fire through OnNetMove and OnNetShoot. Start loads the interval and
 * the distance, hit and scale values from the Pet_SickleBaby skill entry.
 */
using UnityEngine;
using System.Collections.Generic;

public class BabySickle : BabyBase {
    private float distance;
    private float hit;
    private float scale;
	private float m_max = 2.0f;

    private float speed = 1;

    private float speeda = 0.1f;

	private float speedmax = 5;
    // Use this for initialization
    void Start()
    {
        // value1 is the seconds between shot attempts; value2 and value3 go straight onto each
        // projectile, and value4 multiplies its scale.
        shootUpdateTime = SkillManager.Instance.m_SkillList[(int)ESkillType.Pet_SickleBaby].value1;
        distance = SkillManager.Instance.m_SkillList[(int)ESkillType.Pet_SickleBaby].value2;
        hit = SkillManager.Instance.m_SkillList[(int)ESkillType.Pet_SickleBaby].value3;
        scale = SkillManager.Instance.m_SkillList[(int)ESkillType.Pet_SickleBaby].value4;
    }

    void OnDestroy()
    {

    }

	public override void OnShoot(){
	}

	public override void OnMove(){
	}

    void FixedUpdate()
    {
        if (!parentPlayer)
        {
            Destroy(gameObject);
            return;
        }

		// Remote copies in online play skip both movement and shooting here.
		if (!m_isPlayer&&GameValues.Instance.OnNet){
			return;
		}

		// The goal point is 0.5 units toward the owner's negative x side, shifted by the
		// randomx/randomz jitter, each between -0.5 and 0.5.
		float ax = parentPlayer.localPosition.x-transform.localPosition.x-0.5f+randomx;  
		float az = parentPlayer.localPosition.z-transform.localPosition.z+randomz;  
		float r = Mathf.Sqrt(ax * ax + az * az); 

		float cosax = ax / r;
		float cosaz = az / r; 
		// Beyond 1 unit it moves along the unit vector (cosax, cosaz) at speed units per second;
		// within 1 unit it stops. From rest, speed starts at 0, gains 0.1 per physics step and
		// reaches the cap of 5 after 50 steps.
		if (r>1){
            // A jitter of 0 counts as unset, so new offsets are drawn only at the start of a trip,
            // after the else branch below cleared them.
            if (randomx == 0)
            {
                randomx = Random.Range(-0.5f, 0.5f);
            }

            if (randomz == 0)
            {
                randomz = Random.Range(-0.5f, 0.5f);
            }
			transform.localPosition = new Vector3(transform.localPosition.x+cosax * speed * Time.deltaTime, transform.localPosition.y,transform.localPosition.z+ cosaz * speed * Time.deltaTime);
			speed+=speeda;
			if (speed>speedmax){
				speed = speedmax;
			}
			// rotateCurrentTime is reset only in the shooting block, so after a shot attempt the
			// sprite keeps its facing for rotateUpdateTime before following the travel direction
			// again.
			if (Time.time - rotateCurrentTime > rotateUpdateTime)
			{
				float angle = 540f - Utils.getAngle(ax, az);
				changeSprite(angle);
			}
		}else{
			speed = 0;
            randomx = 0;
            randomz = 0;
		}

		// Both timers are reset even when no target is found, so a failed search waits a full
		// interval before the next try.
		if (Time.time - shootCurrentTime > shootUpdateTime)
		{
			if (findTarget())
			{
                float angle = Utils.getAngle(target.localPosition.x - transform.localPosition.x, target.localPosition.z - transform.localPosition.z);
                angle += UnityEngine.Random.Range(-30f, 30f);
				if (GameValues.Instance.OnNet){
					m_angle = angle;
					m_angleX = Mathf.Cos(m_angle*Mathf.PI/180.0f);
					m_angleY = Mathf.Sin(m_angle*Mathf.PI/180.0f);
					// The shot time is the current timestamp shifted by the difference between the
					// two room-entry times; OnNetShoot compares incoming times against
					// m_shootTime.
					m_shootTime = NetUtil.GetTimeStamp()-TempNetData.Instance.enterRoomTime+TempNetData.Instance.herosList.enterRoomTime;
				}
                createArrow(angle);
                changeSprite(angle);
			}
			rotateCurrentTime = Time.time;
			shootCurrentTime = Time.time;
		}
		updateJsonData();
    }

    private void createArrow(float angle)
    {
        string path = "prefab/arrowImage/arrow_sickle";
		GameObject prefab = Instantiate(Resources.Load(path), Vector3.zero, Quaternion.identity) as GameObject;
        prefab.GetComponent<ArrowController>().setForce(m_playerEvent.hitSpeed * 0.5f);
        prefab.GetComponent<ArrowController>().distance = distance;
		prefab.GetComponent<ArrowController>().hit = hit;
        prefab.GetComponent<ArrowController>().setPlayer(parentPlayer, true);
		prefab.transform.parent = GameValues.Instance.ArrowObjects.transform;
		prefab.transform.localScale = prefab.transform.localScale * scale;
		prefab.transform.rotation = Quaternion.Euler(90, 0, angle);
		prefab.transform.position = transform.position;
        prefab.transform.name = "baby";
		prefab.GetComponent<ArrowController>().setArrowType(ESkillType.Change_Sickle);
		prefab.GetComponent<ArrowController>().setArrowImageType(ESkillType.TYPE_END);
		prefab.GetComponent<ArrowController>().setTrajectory(ESkillType.TYPE_END);
		prefab.GetComponent<ArrowController>().setState(EArrowControl.Move);
    }

	bool findTarget()
	{
		// Results are cached for g_FindTime seconds; within that window the previous target is
		// returned unchanged, even if it has moved out of range.
		if (Time.time - findCurrentTime < GameValues.g_FindTime)
			return target != null;
		findCurrentTime = Time.time;
		// Starting at 100 also caps the search at 100 units. Example: enemies 3 and 7 units away
		// with findDistance 5 select the 3-unit one; with none under 5, target stays null.
		float targetDistance = 100;
		Vector3 position = new Vector3(transform.localPosition.x, 0, transform.localPosition.z);
		target = null;

        List<GameObject> enemys = AIManager.Instance.getAllObjs();
		for (int i = 0; i < enemys.Count; i++)
		{
			GameObject enemy = enemys[i];
			if (!enemy)
				continue;
			if (!parentPlayer)
				continue;
			if (enemy.transform != parentPlayer)
			{
				Vector3 enemyPoint = new Vector3(enemy.transform.localPosition.x, 0, enemy.transform.localPosition.z);
				float distance = Vector3.Distance(position, enemyPoint);
				if (targetDistance > distance && distance < findDistance)
				{
					targetDistance = distance;
					target = enemy.transform;
				}
			}
		}

		return target != null;
	}

	private void modifyPosition()
	{
		if (transform.localPosition.x<-m_max){
			transform.localPosition = new Vector3(-m_max,transform.localPosition.y,transform.localPosition.z);
		}else if (transform.localPosition.x>m_max){
			transform.localPosition = new Vector3(m_max,transform.localPosition.y,transform.localPosition.z);
		}

		if (transform.localPosition.z<-m_max){
			transform.localPosition = new Vector3(transform.localPosition.x,transform.localPosition.y,-m_max);
		}else if (transform.localPosition.z>m_max){
			transform.localPosition = new Vector3(transform.localPosition.x,transform.localPosition.y,m_max);
		}
	}

	public override void OnNetMove(float x,float z,float vx,float vy)
	{
		transform.localPosition = new Vector3(x, transform.localPosition.y,z);
		float angle = Utils.getAngle(vx, vy);
		changeSprite(angle);

	}

	public override void OnNetShoot(long shootTime,float shootAngle)
	{
		// A repeated shot time is ignored, so the same shot delivered twice spawns only one
		// projectile.
		if (m_shootTime == shootTime){
			return;
		}
		m_shootTime = shootTime;

		createArrow(shootAngle);
	}
}
