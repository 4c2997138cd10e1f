/*
 * Drives a computer-controlled player each frame: it finds the nearest other player within range,
 * turns toward it and fires on a timer, wanders in short random bursts, and clamps itself inside
 * the map. check() caches the sibling components and the "yinying" and "pp" children, and Update
 * calls it on demand while the skill controller is not yet cached. When not online, Start
 * schedules setLevel 0.2 seconds later, which rolls skills from the type given by setType, so
 * setType must run before that delay ends. Shots set nextRota, and every frame the "pp" child
 * eases toward that rotation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AIController : MonoBehaviour {
	private float currentTime;
	private float moveCurrentTime;
	private float moveUpdateTime;
	private float interval = 0.5f;
	/// <summary>
	/// Minimum seconds between shots in shoot(); in the hot arena check() replaces it with the
	/// arrow event's value.
	/// </summary>
	private float updateTime = 1.0f;
	/// <summary>
	/// Radius on the x–z plane within which findTarget accepts a target.
	/// </summary>
	private float findDistance = 7.0f;
	private float findUpdateTime = 1.0f;
	private float randomAngle = 20.0f;
	
	private float x;
	private float y;
	
	private bool isAttacking;
    private Transform arrow1;
    private PlayerEvent m_playerEvent;
    private ArrowEvent m_arrowEvent;
    private SkillController m_skillController;
	
	private EDirectionState direction;
	private EAnimationState aniState = EAnimationState.eStand;
	private EAnimationState oldAniState = EAnimationState.eStand;
	private float ran1;
	private float ran2;
    private float ran3;
	private float escapeRan1;
	private float escapeRan2;
	private float escapeIndex;	
	private Vector3 escapeDirection;
	private Transform target;
	private EAIState state;
	private float findCurrentTime;
	/// <summary>
	/// Euler rotation the "pp" child eases toward; only shoot() sets it, apart from the unwrap step
	/// in Update.
	/// </summary>
	private Vector3 nextRota;

    private Transform pp;
    private int index1;

	private EAIType aiType;
	public void check()
    {
		m_playerEvent = this.GetComponent<PlayerEvent> ();

        m_arrowEvent = this.GetComponent<ArrowEvent>();

        m_skillController = this.GetComponent<SkillController>();

        arrow1 = transform.Find("yinying");

        pp = transform.Find("pp");

        if (Singleton<AgeManager>.Instance.arenaType == EArenaType.eHot)
        {
            updateTime = m_arrowEvent.updateTime;
        }
	}
	public void setType(EAIType type)
    {
		aiType = type;
	}
	/// <summary>
	/// Rolls this AI's skill level and total count by type, scales both by the local player's level
	/// band, applies that many random skills and grows the body to match.
	/// </summary>
	private void setLevel()
    {
		// Start can fire this before Update's on-demand check, so the components may not be cached
		// yet; if the skill controller is still missing after check(), nothing is rolled.
		if (m_skillController == null) {
			check();		
		}
        if (m_skillController == null)
        {
            return;
        }
		int level = 1;
		if(Singleton<GameValues>.Instance.m_skillController != null)
		{
			level = Singleton<GameValues>.Instance.m_skillController.level;
		}
		// Integer division makes bands of ten: player level 1–9 gives 1, 10–19 gives 2, 23 gives
		// 3.
		int multiplier = level / 10 + 1;
		switch (aiType) {
		case EAIType.Heigh:
                // Integer Random.Range excludes the upper bound, so this gives 5 or 6 and a count
                // of 1500–2490 in steps of 10; with multiplier 3 the level becomes 15 or 18.
                m_skillController.level = UnityEngine. Random.Range(5,7);
			m_skillController.totalCount = UnityEngine. Random.Range(150,250) * 10;
			break;
		case EAIType.Middle:
                m_skillController.level = UnityEngine. Random.Range(2,4);
			m_skillController.totalCount = UnityEngine. Random.Range(100,200) * 10;
			break;
		case EAIType.Common:
			m_skillController.level = 1;
			m_skillController.totalCount = UnityEngine. Random.Range(0,100) * 10;
			break;
		}
		m_skillController.level *= multiplier;
		m_skillController.totalCount *= multiplier;

		// One random skill switch per final level.
		for (int i = 0; i < m_skillController.level; i++) {
			m_skillController.switchSkillType(m_skillController.random());
		}
		// Scale grows 5% per level above 1 and is capped: level 9 gives 1.4, and level 15 or more
		// gives 1.7.
		float aScale = 1.0f + (m_skillController.level - 1) * 0.05f ;
		
		if(aScale > 1.7f)
		{
			aScale = 1.7f;
		}

        if (m_playerEvent != null)
        {
            m_playerEvent.setPlayerScale(aScale);
        }
	}
    void Start()
    {
		// Online, levels are not rolled here.
		if (!Singleton<GameValues>.Instance.OnNet) {
                this.Invoke("setLevel",0.2f);
        }
	}
	
	// Update is called once per frame
	void Update () 
	{
        if(Singleton<UserDataManager>.Instance.getIsFirstGame())
        {
            return;
        }

        if (!Singleton<GameValues>.Instance.player)
        {
            return;
        }

        if (!m_skillController)
        {
            check();
        }

		// A dead AI neither aims, moves nor animates.
		if (m_playerEvent.getIsDead()) 
        {
			return;		
		}
		if (findTarget()) 
        {
			shoot();
		}
		Vector3 curRota = m_arrowEvent.getCurrentRotation();
        // Unwraps yaw so the two angles differ by less than 180 and the turn takes the short way:
        // current 350 and target 10 become -10 and 10.
        if(curRota.y - nextRota.y >= 180)
        {
            curRota = new Vector3(curRota.x, curRota.y - 360, curRota.z);
        }
        if(curRota.y - nextRota.y < -180)
        {
            nextRota = new Vector3(nextRota.x, nextRota.y - 360, nextRota.z);
        }
        // The lerp factor is 7 × gap / 90 per second, so a 90° gap closes at rate 7 × deltaTime
        // and the turn slows as the gap shrinks.
        Vector3 rota = Vector3.Lerp(curRota, nextRota, 7 * Mathf.Abs(curRota.y - nextRota.y) / 90 * Time.deltaTime);

        pp.localRotation = Quaternion.Euler(rota);

        statePatrol();
        modifyPosition();
		if (m_playerEvent.playerType == EPlayerType.ePlayer) 
        {
            Singleton<SkillManager>.Instance.SkillFirstClick(null);
		}
	}
	/// <summary>
	/// Keeps local x and z within ±(mapSize/2 − 0.5); a map size of 20 gives ±9.5.
	/// </summary>
	private void modifyPosition()
    {
        float range = Singleton<MapRandomer>.Instance.mapSize / 2 - 0.5f;
        if (transform.localPosition.x < -range)
        {
            transform.localPosition = new Vector3(-range, transform.localPosition.y, transform.localPosition.z);
        }
        else if (transform.localPosition.x > range)
        {
            transform.localPosition = new Vector3(range, transform.localPosition.y, transform.localPosition.z);
        }

        if (transform.localPosition.z < -range)
        {
            transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, -range);
        }
        else if (transform.localPosition.z > range)
        {
            transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, range);
        }
    }
	private bool findTarget()
    {
		// Rescans at most once per GameValues.g_FindTime seconds; in between it only reports
		// whether the cached target is still non-null.
		if (Time.time - findCurrentTime < GameValues.g_FindTime) {
			return target != null;
		}
		findCurrentTime = Time.time;
		// The start value of 100 only matters if findDistance exceeds it; normally findDistance
		// alone limits the choice.
		float min = 100.0f;
		Vector3 selfPos = new Vector3 (transform.localPosition.x, 0, transform.localPosition.z);
		target = null;
		List<GameObject> objs = Singleton<AIManager>.Instance.getAllObjs ();
        for (int i = 0; i < objs.Count;i++) {
            GameObject go = objs[i];
			// Skips itself; the candidate list also holds the local player.
			if (go.transform != transform) {
				Vector3 otherPos = new Vector3(go.transform.localPosition.x ,0,go.transform.localPosition.z);
				float distance = Vector3.Distance(selfPos,otherPos);
				if(min > distance && distance < findDistance)
				{
					min = distance;
					target = go.transform;
				}
			}
		}

		return target != null;
	}

	private void shoot()
    {
        // Fires only after more than updateTime seconds since the last shot.
        if(Time.time - currentTime > updateTime)
		{
			float r = Utils.getAngle(target.localPosition.x - transform.localPosition.x,target.localPosition.z - transform.localPosition.z);
            // Converts the angle from Utils.getAngle of the x/z offset into the yaw used by both
            // the aim and the arrows.
            Vector3 v = new Vector3(0, 270 - r, 0);
            nextRota = v;
			currentTime = Time.time;
            createArrows(v);
			StartCoroutine("shootAnimation");
        }
    }
	/// <summary>
	/// Holds aniState at eShoot for the length of the "attack" clip, then restores the saved state;
	/// statePatrol writes oldAniState during the shot so the state restored is the latest movement
	/// state.
	/// </summary>
	private IEnumerator shootAnimation()
    {
        oldAniState = aniState ;
		aniState = EAnimationState.eShoot ;
		isAttacking = true;
        m_arrowEvent.playAttack();
		float aniTime = m_playerEvent.getChar01 ().GetClip ("attack").length;
		yield return new WaitForSeconds (aniTime);
        aniState = oldAniState;
		isAttacking = false;
    }
    private void createArrows(Vector3 rota)
    {
        m_arrowEvent.onNetAttack();
        m_arrowEvent.uploadNetAttack();
    }
	/// <summary>
	/// Runs random movement cycles lasting between ran3 and 2×ran3 seconds, where ran3 is in 0–1.
	/// The AI walks along (x, y) at speed ran2 until ran1 seconds before the cycle ends, then
	/// stands: a 1.0 s cycle with ran1 = 0.2 walks 0.8 s, then idles 0.2 s.
	/// </summary>
	private void statePatrol()
    {
		// While jumping, neither the movement nor the state change below runs.
		if (m_playerEvent.isJump) {
			return;
		}
		if (Time.time - moveCurrentTime > moveUpdateTime) {
			moveCurrentTime = Time.time;	
			ran3 = UnityEngine. Random.Range(0.0f,1.0f);
			moveUpdateTime = UnityEngine. Random.Range(ran3,ran3 * 2);
			x = UnityEngine.Random.Range (-1.0f, 1.0f);
			y = UnityEngine.Random.Range (-1.0f, 1.0f);
			ran1 = UnityEngine. Random.Range(0.0f,0.3f);
			ran2 = UnityEngine. Random.Range(2.0f,5.0f);
		} else if (Time.time - moveCurrentTime < moveUpdateTime - ran1) {
            m_playerEvent.setIsMoving(true);
			transform.Translate (new Vector3 (x, 0, y) * Time.deltaTime * ran2);
			// During a shot the run or stand choice is stored in oldAniState instead, so
			// shootAnimation restores it.
			if (!isAttacking) {
				if (aniState != EAnimationState.eShoot) {
					m_playerEvent.play3DAnimation("run1");
					aniState = EAnimationState.eRun;
				} else {
					oldAniState = EAnimationState.eRun;
				}
            }
		} else {
            m_playerEvent.setIsMoving(false);
			if (!isAttacking) {
				if (aniState != EAnimationState.eShoot) {
					int attackType = m_arrowEvent.getAttackType();
                    // Attack types other than 1 and 2 play no stand clip, but the state still
                    // becomes eStand.
                    if (attackType == 1)
                    {
                        m_playerEvent.play3DAnimation("stand2");
                    }
                    else if (attackType == 2)
                    {
                        m_playerEvent.play3DAnimation("stand3");
                    }
					aniState = EAnimationState.eStand;
				} else {
					oldAniState = EAnimationState.eStand;
				}
            }
		}
        m_playerEvent.changePlayerState(direction);
	}
}
