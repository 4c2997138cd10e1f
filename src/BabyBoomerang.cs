/*
 * A pet that wanders inside a square around its owner, throws itself out and back along the
 * owner's last move direction, and damages other players it touches. Its state goes None or Move
 * while wandering, then Shoot during the out-and-back tweens. After a throw it returns to None for
 * manual throws, or to Move and then MoveEnd after the shoot interval in auto mode. shoot only
 * starts from None or MoveEnd. Start reads range, damage and interval from the Pet_BoomerangBaby
 * skill entry. Only the owning client applies hits and movement; remote copies react to OnNetMove
 * and OnNetShoot.
 */
using UnityEngine;

public class BabyBoomerang : BabyBase
{
	/// <summary>
	/// Half-width of the wander square: local X and Z are kept in [-2, 2].
	/// </summary>
	float m_max = 2f;
	float movespeed = 2;

	//减速
	int index = 0;
	int maxIndex = 10;

	//发射
	EBabyBoomerangState state;
	float currentDistance;
	float distance;
	Vector2 direction1;
	float boomCurrentTime = 0;
	float boomUpdateTime = 0.5f;

	float hit;

	public BabyBoomerang()
	{
	}

	void OnTriggerEnter(Collider other)
	{
		if (!m_isPlayer && Singleton<GameValues>.Instance.OnNet)
			return;

		if (other.tag == "Player")
		{
			if (other.transform == parentPlayer)
				return;

			float defence = other.transform.GetComponent<PlayerEvent>().defence;
			float random = Random.Range(0f, 1f);
			// Damage is hit minus the target's defence, with a minimum of 1: hit 5 against defence
			// 8 deals 1.
			float damage = hit - defence;
			if (damage < 1f)
				damage = 1f;
			bool killed = other.transform.GetComponent<HPController>().reduceHP(damage);
			if (killed)
			{
				//玩家，提升经验
				if (parentPlayer && parentPlayer.GetComponent<PlayerEvent>().playerType == EPlayerType.ePlayer)
				{
					// An owner that is the local player gains 10 exp times its replyExp times the
					// victim's level.
					Singleton<LevelManager>.Instance.addExp(10f * m_playerEvent.replyExp * other.transform.GetComponent<SkillController>().level);
				}
				else
				{
					if (other.transform.GetComponent<SkillController>())
					{
						int level = other.transform.GetComponent<SkillController>().level;
						// Other owners gain a random amount from level*100 to (level+1)*100 - 1,
						// because the int Range excludes its upper bound: level 2 gives 200 to
						// 299.
						int value = Random.Range(level * 100, (level + 1) * 100);
						if (parentPlayer)
							parentPlayer.GetComponent<SkillController>().totalCount += value;
					}
				}
			}

			if (Singleton<GameValues>.Instance.OnNet && !other.GetComponent<PlayerEvent>().getIsWudi())
			{
				// Online, damage to a target that is not invincible is accumulated as a negative
				// value, together with the target's entity id, for sending.
				Singleton<TempNetData>.Instance.enemyHurt += -damage;
				Singleton<TempNetData>.Instance.enemyId = other.transform.GetComponent<EnemyMove>().entityId;
			}

			// 创建 击中效果
			if (other.transform && parentPlayer)
			{// 所有人都可能被击退后，再也无法控制了。。
				// Knockback uses the pet's rotation and the owner's repel value.
				other.transform.GetComponent<PlayerEvent>().Hitted(transform.eulerAngles, parentPlayer.GetComponent<PlayerEvent>().repel);
				// Picks one of three hit sounds; the local player's hits play louder.
				int random1 = Random.Range(1, 4);
				if (m_playerEvent.playerType == EPlayerType.ePlayer)
					Singleton<AudioManager>.Instance.playSound("hitother" + random1.ToString(), other.transform, 5f);
				else
					Singleton<AudioManager>.Instance.playSound("hitother" + random1.ToString(), other.transform, 1f);
			}
		}
	}

	void Start()
	{
		distance = Singleton<SkillManager>.Instance.m_SkillList[(int)ESkillType.Pet_BoomerangBaby].value1;
		hit = Singleton<SkillManager>.Instance.m_SkillList[(int)ESkillType.Pet_BoomerangBaby].value2;
		shootUpdateTime = Singleton<SkillManager>.Instance.m_SkillList[(int)ESkillType.Pet_BoomerangBaby].value3;
		// The same interval spaces out auto throws after each return.
		boomUpdateTime = shootUpdateTime;

		// Random initial wander direction, with each component in [-1, 1].
		x = Random.Range(-1.0f, 1.0f);
		y = Random.Range(-1.0f, 1.0f);
	}

	void OnDestroy()
	{
	}

	public override void OnShoot()
	{
		if (!m_isPlayer && Singleton<GameValues>.Instance.OnNet)
			return;

		// In auto mode a manual shot only switches auto on, and Update then does the throwing.
		if (m_arrowEvent.autoType != ESkillType.TYPE_END || m_arrowEvent.meleeType == ESkillType.Melee_Fire)
		{
			autoShooter = true;
			return;
		}

		if (Singleton<GameValues>.Instance.OnNet)
		{
			if (state == EBabyBoomerangState.MoveEnd || state == EBabyBoomerangState.None)
			{
				// direction1 still holds the previous throw's scaled vector here, because shoot()
				// overwrites it afterwards.
				m_angleX = direction1.x;
				m_angleY = direction1.y;
				m_shootTime = NetUtil.GetTimeStamp() - Singleton<TempNetData>.Instance.enterRoomTime + Singleton<TempNetData>.Instance.herosList.enterRoomTime;
			}
		}

		shoot();
	}

	void shoot()
	{
		if (state == EBabyBoomerangState.MoveEnd || state == EBabyBoomerangState.None)
		{
			// A zero last move gives no direction, so nothing is thrown and the state is
			// unchanged. A remote pet throws along the direction OnNetShoot received.
			if (m_isPlayer || !Singleton<GameValues>.Instance.OnNet)
				direction1 = parentPlayer.GetComponent<ArrowEvent>().getLastMove();
			float _axTo = direction1.x;
			float _ayTo = direction1.y;
			float x = 0.0f;
			float y = 0.0f;
			if (_axTo != 0.0f || _ayTo != 0.0f)
			{
				// The direction is normalized, then scaled by range: a last move of (3, 4) with
				// distance 2 gives (1.2, 1.6).
				x = (_axTo / Mathf.Sqrt(_axTo * _axTo + _ayTo * _ayTo));
				y = (_ayTo / Mathf.Sqrt(_axTo * _axTo + _ayTo * _ayTo));

			}
			else
			{
				return;
			}
			direction1 = new Vector2(x, y) * distance;
			// The angle sent with the shot, as OnNetShoot reads it back.
			m_angle = Mathf.Atan2(y, x) * Mathf.Rad2Deg;

			// Only one tween stays on the object; any leftover tween is removed before the new one
			// starts.
			TweenPosition tp = GetComponent<TweenPosition>();
			if (tp)
				Destroy(tp);

			tp = gameObject.AddComponent<TweenPosition>();
			tp.from = transform.localPosition;
			// The outward leg takes 0.5 s, and onFinish1 then runs the same offset back.
			tp.to = transform.localPosition + new Vector3(direction1.x, 0f, direction1.y);
			tp.duration = 0.5f;
			tp.delay = 0f;
			EventDelegate.Add(tp.onFinished, new EventDelegate.Callback(onFinish1));
			tp.PlayForward();

			// While in Shoot, Update neither wanders nor clamps, so only the tweens move the pet.
			state = EBabyBoomerangState.Shoot;

			if (Singleton<GameValues>.Instance.OnNet)
			{
				m_shootTime = NetUtil.GetTimeStamp() - Singleton<TempNetData>.Instance.enterRoomTime + Singleton<TempNetData>.Instance.herosList.enterRoomTime;
			}
		}
	}

	void onFinish1()
	{
		TweenPosition tp = GetComponent<TweenPosition>();
		if (tp)
			Destroy(tp);

		tp = gameObject.AddComponent<TweenPosition>();
		tp.from = transform.localPosition;
		// The return leg subtracts the same vector from where the outward leg ended, bringing the
		// pet back to its starting point in 0.5 s.
		tp.to = transform.localPosition - new Vector3(direction1.x, 0f, direction1.y);
		tp.duration = 0.5f;
		tp.delay = 0f;
		EventDelegate.Add(tp.onFinished, new EventDelegate.Callback(onFinish2));
		tp.PlayForward();
	}

	void onFinish2()
	{
		// In auto mode a Move state of the shoot interval follows each throw before MoveEnd allows
		// the next one.
		if (autoShooter)
		{
			state = EBabyBoomerangState.Move;
			Invoke("setstate", boomUpdateTime);
		}
		else
		{
			state = EBabyBoomerangState.None;
		}
	}

	void setstate()
	{
		state = EBabyBoomerangState.MoveEnd;
	}

	public override void OnMove()
	{
	}

	void Update()
	{
		// Remote pets online skip everything here, including the missing-owner check.
		if (!m_isPlayer && Singleton<GameValues>.Instance.OnNet)
			return;

		if (!parentPlayer)
		{
			GameObject.Destroy(gameObject);
			return;
		}

		// Auto mode latches on and stays on until OnShootOver clears it.
		if (!autoShooter){
			if (m_arrowEvent.autoType != ESkillType.TYPE_END || m_arrowEvent.meleeType == ESkillType.Melee_Fire){
				autoShooter = true;
			}
		}

		switch (state)
		{
			case EBabyBoomerangState.None:
			case EBabyBoomerangState.Move:
				statePatrol();
				modifyPosition();
				break;
		}

		// Called every frame in auto mode; shoot() returns at once unless the state is None or
		// MoveEnd.
		if (autoShooter)
		{
			shoot();
		}

		updateJsonData();
	}
	
	void statePatrol()
	{
		transform.localPosition = new Vector3(transform.localPosition.x + x * Time.deltaTime * movespeed, transform.localPosition.y, transform.localPosition.z + y * Time.deltaTime * movespeed);
		changeSprite(540f - Utils.getAngle( x,  y));

		// Leaving the square on one axis reverses that axis and picks a new random value for the
		// other; modifyPosition then clamps the pet back to the edge.
		if (transform.localPosition.x < -m_max || transform.localPosition.x > m_max)
		{
			x = -x;
			y = Random.Range(-1.0f, 1.0f);
		}

		if (transform.localPosition.z < -m_max || transform.localPosition.z > m_max)
		{
			y = -y;
			x = Random.Range(-1.0f, 1.0f);
		}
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
		transform.localPosition = new Vector3(x, transform.localPosition.y, z);

		float angle = Utils.getAngle(vx, vy);
		changeSprite(angle);
	}

	public override void OnNetShoot(long shootTime, float shootAngle)
	{
		if (m_shootTime == shootTime)
			return;
		m_shootTime = shootTime;

		// The remote angle is turned into the unit vector shoot() throws along.
		direction1 = new Vector2(Mathf.Cos(shootAngle * Mathf.PI / 180.0f), Mathf.Sin(shootAngle * Mathf.PI / 180.0f));

		shoot();
	}
	#endregion
}
