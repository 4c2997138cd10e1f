/*
 * Tracks the skills a character has learned, applies each skill's effect to its PlayerEvent,
 * ArrowEvent, EatController and HPController, and draws new skill offers from a weighted pool.
 * check() caches the sibling components and picks a weight list once. switchSkillType then learns
 * or levels a skill, runs its effect, recomputes derived stats through updateBaseAttributes,
 * removes the skill and whatever it masks from the pool, and refills the draw list. random() takes
 * ids out of that draw list, so between refills the same id is not offered twice. Weapon-change,
 * trajectory and melee skills displace one another, and displaced ones return to the pool through
 * addToRandom.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// Holds one skill's tuning. SkillManager.m_SkillList entries act as templates, and switchSkillType
/// copies their fields into a fresh instance for each learned skill, tracking level on that copy.
/// </summary>
public class SkillData
{
	public ESkillType type;
	public int ContentID;
	/// <summary>
	/// The Modi fields are factors: updateBaseAttributes multiplies hit, distance, defence, arrow
	/// speed and move speed by them and divides hit interval by ModiHitInter, so 1 leaves a stat
	/// unchanged. ModiHP is instead added to max HP whenever the skill is learned or leveled.
	/// </summary>
	public float ModiHit;
	public float ModiDefence;
	public float ModiSpeed;
	public float ModiDistance;
	public float ModiArrowSpeed;
	public float ModiHitInter;
	public float ModiHP;
	public float rate;
	public int maxLevel;

	/// <summary>
	/// value1 is the per-skill amount the effect switch in switchSkillType reads, such as the bonus
	/// added to baseHit or the crit rate.
	/// </summary>
	public float value1;
	public float value2;
	public float value3;
	public float value4;

	/// <summary>
	/// Both multiply the player's repel and arrowScale each time the skill is learned or leveled,
	/// so a factor of 1.1 applied twice gives 1.21.
	/// </summary>
	public float repel;
	public float arrowScale;

	public string icon;
	/// <summary>
	/// Starts at 1 on first learning and rises by one on each later learn of the same id.
	/// </summary>
	public int level;

	public string path;
}

public class SkinItemConfig
{
	public int id;
	public string name;
	public string skinId;
	public int hp;
	public string skillIds;
	public string skinDes;
	public int skinPrice;
	public string unlockConditions;
}

public class SkillContent
{
	public int id;
	public string name;
	public string content;
	public string tips;
	public string path;
}

public class SkillClass
{
	public SkillData data;
	public GameObject obj;
}

public class SkillIndexClass
{
	public int index;
	public bool value;
}

/// <summary>
/// Expects PlayerEvent, ArrowEvent and HPController on the same GameObject and a child named
/// box_eat with an EatController. switchSkillType uses these references without null checks, so
/// check() must run first.
/// </summary>
public class SkillController : MonoBehaviour
{
	private PlayerEvent m_playerEvent;

	private ArrowEvent m_arrowEvent;

	private EatController m_eatCtrl;

	private HPController m_hpCtrl;

	public int killNumber;

	public int level;

	public int totalCount;

	private int maxLevel = 30;

	private int m_index;

	public int initSkillNumber;

	/// <summary>
	/// Skills held now, keyed by skill id; each value is that skill's own copy carrying its level.
	/// </summary>
	public Dictionary<int, SkillData> m_currentSkillList = new Dictionary<int, SkillData>();

	/// <summary>
	/// The draw list random() consumes; resetSkill rebuilds it as a copy of m_currentSkill.
	/// </summary>
	public List<int> m_currentSkillShow = new List<int>();

	/// <summary>
	/// The candidate pool, filled from the chosen weight list. An id listed n times there appears n
	/// times here, which makes it n times as likely to be drawn by random().
	/// </summary>
	public List<int> m_currentSkill = new List<int>();

	/// <summary>
	/// Gets an entry on every learn, level-ups included, so a type can appear more than once;
	/// checkNewSkill uses it to skip ids learned before.
	/// </summary>
	public List<ESkillType> m_learnSkillList = new List<ESkillType>();

	/// <summary>
	/// Key into SkillManager.m_skillWeight. -1 means no list has been chosen yet, and
	/// initCurrentList picks one only then.
	/// </summary>
	public int skillRandomMix = -1;

	/// <summary>
	/// Caches the components switchSkillType uses, then fills the pool, which happens on the first
	/// call only.
	/// </summary>
	public void check()
	{
		checkTarget();
		initCurrentList();
	}

	private void Start()
	{
	}

	public void checkTarget()
	{
		m_playerEvent = GetComponent<PlayerEvent>();
		m_arrowEvent = GetComponent<ArrowEvent>();
		// Find returns null when no box_eat child exists, and calling GetComponent on that null
		// then throws a NullReferenceException.
		m_eatCtrl = transform.Find("box_eat").GetComponent<EatController>();
		m_hpCtrl = GetComponent<HPController>();
	}

	public void updateLevel(int _level)
	{
		level = _level;
		// Scale grows by 0.05 per level above 1 and is capped at 1.7. Level 5 gives 1.2, level 15
		// reaches 1.7, and level 20 would give 1.95 but is held at 1.7.
		float getscale = (level - 1) * 0.05f + 1f;
		if (getscale > 1.7f)
		{
			getscale = 1.7f;
		}
		// The lazy lookup lets this run before check() has cached the component.
		if (!m_playerEvent)
		{
			m_playerEvent = GetComponent<PlayerEvent>();
		}
		m_playerEvent.setPlayerScale(getscale);
	}

	/// <summary>
	/// Applies every id in the list not yet held as a current skill and never learned before, so a
	/// change skill displaced since is not applied again. A -1 entry is skipped, and an empty or
	/// null list does nothing.
	/// </summary>
	public void checkNewSkill(List<int> _list)
	{
		if (_list == null || _list.Count <= 0)
		{
			return;
		}
		for (int i = 0; i < _list.Count; i++)
		{
			int skillId = _list[i];
			if (skillId == -1)
			{
				continue;
			}
			if (!m_currentSkillList.ContainsKey(skillId) && !m_learnSkillList.Contains((ESkillType)skillId))
			{
				switchSkillType(skillId);
			}
		}
	}

	private void Update()
	{
	}

	public void switchSkillType(int index)
	{
		// Only ids 1 to 603 are handled; 0, negatives and 604 or higher return with no change.
		if (index <= 0 || index >= 604)
		{
			return;
		}
		// Only the local player's learns are recorded in SkillManager.m_mySkill and
		// TempNetData.learnSkillId.
		if (m_playerEvent.playerType == EPlayerType.ePlayer)
		{
			JsonData skills = Singleton<SkillManager>.Instance.m_mySkill;
			// A JSON array that starts with -1 is cleared before the first real id is added, so
			// the -1 entry is not kept ahead of learned ids.
			if (skills.IsArray && (int)skills[0] == -1)
			{
				Singleton<SkillManager>.Instance.m_mySkill.Clear();
			}
			Singleton<TempNetData>.Instance.learnSkillId = index;
			Singleton<SkillManager>.Instance.m_mySkill.Add(index);
		}
		m_learnSkillList.Add((ESkillType)index);
		// A first learn copies the template into a new SkillData at level 1. A repeat learn only
		// raises level, but the switch below runs again, so additive effects stack: an AddHit
		// skill with value1 of 5 learned twice adds 10 to baseHit.
		if (!m_currentSkillList.ContainsKey(index))
		{
			SkillData tempSkill = new SkillData();
			tempSkill.level = 1;
			if (!Singleton<SkillManager>.Instance.m_SkillList.ContainsKey(index))
			{
				Debugger.LogError(base.transform.name + "  m_SkillList dont exist " + (ESkillType)index + "  " + index);
			}
			tempSkill.maxLevel = Singleton<SkillManager>.Instance.m_SkillList[index].maxLevel;
			tempSkill.value1 = Singleton<SkillManager>.Instance.m_SkillList[index].value1;
			tempSkill.value2 = Singleton<SkillManager>.Instance.m_SkillList[index].value2;
			tempSkill.value3 = Singleton<SkillManager>.Instance.m_SkillList[index].value3;
			tempSkill.value4 = Singleton<SkillManager>.Instance.m_SkillList[index].value4;
			tempSkill.type = Singleton<SkillManager>.Instance.m_SkillList[index].type;
			tempSkill.icon = Singleton<SkillManager>.Instance.m_SkillList[index].icon;
			tempSkill.ModiArrowSpeed = Singleton<SkillManager>.Instance.m_SkillList[index].ModiArrowSpeed;
			tempSkill.ModiDefence = Singleton<SkillManager>.Instance.m_SkillList[index].ModiDefence;
			tempSkill.ModiDistance = Singleton<SkillManager>.Instance.m_SkillList[index].ModiDistance;
			tempSkill.ModiHit = Singleton<SkillManager>.Instance.m_SkillList[index].ModiHit;
			tempSkill.ModiHitInter = Singleton<SkillManager>.Instance.m_SkillList[index].ModiHitInter;
			tempSkill.ModiHP = Singleton<SkillManager>.Instance.m_SkillList[index].ModiHP;
			tempSkill.ModiSpeed = Singleton<SkillManager>.Instance.m_SkillList[index].ModiSpeed;
			tempSkill.rate = Singleton<SkillManager>.Instance.m_SkillList[index].rate;
			tempSkill.repel = Singleton<SkillManager>.Instance.m_SkillList[index].repel;
			tempSkill.arrowScale = Singleton<SkillManager>.Instance.m_SkillList[index].arrowScale;
			m_currentSkillList.Add(index, tempSkill);
		}
		else
		{
			m_currentSkillList[index].level++;
		}
		// The effect is chosen by the type stored on the copy, taken from the template, not by
		// index itself.
		switch (m_currentSkillList[index].type)
		{
		case ESkillType.Ability_AddMaxHp1:
		case ESkillType.Ability_AddMaxHp2:
		case ESkillType.Ability_AddMaxHp3:
		case ESkillType.Ability_AddMaxHp4:
		case ESkillType.Ability_AddMaxHp5:
			m_playerEvent.m_hpController.addMaxHP(m_currentSkillList[index].value1);
			break;
		case ESkillType.Ability_AddHit1:
		case ESkillType.Ability_AddHit2:
		case ESkillType.Ability_AddHit3:
		case ESkillType.Ability_AddHit4:
		case ESkillType.Ability_AddHit5:
			m_playerEvent.baseHit += m_currentSkillList[index].value1;
			break;
		case ESkillType.Ability_AddDistance1:
		case ESkillType.Ability_AddDistance2:
		case ESkillType.Ability_AddDistance3:
			m_playerEvent.baseDistance += m_currentSkillList[index].value1;
			break;
		case ESkillType.Ability_AddDefence1:
		case ESkillType.Ability_AddDefence2:
		case ESkillType.Ability_AddDefence3:
			m_playerEvent.baseDefence += m_currentSkillList[index].value1;
			break;
		case ESkillType.Ability_HitInterval1:
		case ESkillType.Ability_HitInterval2:
		case ESkillType.Ability_HitInterval3:
			break;
		case ESkillType.Ability_ArrowSpeed1:
		case ESkillType.Ability_ArrowSpeed2:
		case ESkillType.Ability_ArrowSpeed3:
		case ESkillType.Ability_ArrowSpeed4:
		case ESkillType.Ability_ArrowSpeed5:
			m_playerEvent.baseHitSpeed += m_currentSkillList[index].value1;
			break;
		case ESkillType.Special_ArrowThrough:
			m_playerEvent.arrowThroughWall = true;
			break;
		case ESkillType.Special_ReboundWall:
			m_playerEvent.reboundCount = 1;
			break;
		case ESkillType.Special_StaticStealth:
			m_playerEvent.staticMiss = true;
			m_playerEvent.show(false);
			break;
		case ESkillType.Special_HPDouble:
			m_playerEvent.replyHP = m_currentSkillList[index].value1;
			break;
		case ESkillType.Special_ExpUp:
			m_playerEvent.replyExp = m_currentSkillList[index].value1;
			break;
		case ESkillType.Special_HPLessHitAdd:
			break;
		case ESkillType.Special_Crit:
			m_playerEvent.critRate = m_currentSkillList[index].value1;
			break;
		case ESkillType.Special_ThroughSlow:
			m_playerEvent.setThroughWall();
			break;
		case ESkillType.Special_StaticDefenceUp:
		{
			// The effect is parented under the body's EffectMask with a zeroed local transform.
			// Any earlier staticdun is destroyed and replaced, so relearning leaves a single
			// effect.
			GameObject effectObj2 = UnityEngine.Object.Instantiate(Resources.Load("Effect/jingzhidun"), Vector3.zero, Quaternion.identity) as GameObject;
			effectObj2.transform.parent = m_playerEvent.m_bodyctrl.EffectMask.transform;
			effectObj2.transform.localPosition = new Vector3(0f, 0f, 0f);
			effectObj2.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
			effectObj2.transform.localScale = Vector3.one;
			if (m_playerEvent.staticdun)
			{
				UnityEngine.Object.Destroy(m_playerEvent.staticdun);
			}
			m_playerEvent.staticdun = effectObj2;
			break;
		}
		case ESkillType.Special_Vampire:
			m_playerEvent.vampireRatio = m_currentSkillList[index].value1;
			break;
		case ESkillType.Special_ADHD:
		case ESkillType.Special_Uppers:
		case ESkillType.Special_Skate:
			break;
		case ESkillType.Special_Nail:
			m_playerEvent.nail = true;
			break;
		case ESkillType.Special_NoBurden:
			// This change to hitted is replaced when updateBaseAttributes resets hitted further
			// down; the lasting factor is applied there.
			m_playerEvent.hitted *= m_currentSkillList[index].value1;
			break;
		case ESkillType.Special_ThroughBlankG:
			m_playerEvent.setThroughBlankG();
			break;
		case ESkillType.Special_Magnet:
			m_eatCtrl.setScale(m_currentSkillList[index].value1);
			break;
		case ESkillType.Special_ReboundHit:
		{
			m_playerEvent.reboundHitRatio = m_currentSkillList[index].value1;
			// Set up under EffectMask in the same way as the static shield effect.
			GameObject effectObj = UnityEngine.Object.Instantiate(Resources.Load("Effect/fanshang"), Vector3.zero, Quaternion.identity) as GameObject;
			effectObj.transform.parent = m_playerEvent.m_bodyctrl.EffectMask.transform;
			effectObj.transform.localPosition = Vector3.zero;
			effectObj.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
			effectObj.transform.localScale = Vector3.one;
			break;
		}
		case ESkillType.Arrow_Forward:
		case ESkillType.Barrage_ForwardDouble:
		case ESkillType.Arrow_Forwardd1:
		case ESkillType.Arrow_Forwardd2:
		case ESkillType.Arrow_Forwardd3:
		case ESkillType.Arrow_Forwardd4:
		case ESkillType.Arrow_Forwardd5:
			m_arrowEvent.forwardCount++;
			m_arrowEvent.updateArrow();
			break;
		case ESkillType.Arrow_Backward:
		case ESkillType.Arrow_Backward1:
		case ESkillType.Arrow_Backward2:
		case ESkillType.Arrow_Backward3:
		case ESkillType.Arrow_Backward4:
		case ESkillType.Arrow_Backward5:
			m_arrowEvent.backwardCount++;
			m_arrowEvent.updateArrow();
			break;
		case ESkillType.Arrow_Continue:
		case ESkillType.Arrow_Continue1:
		case ESkillType.Arrow_Continue2:
		case ESkillType.Arrow_Continue3:
			m_arrowEvent.continueCount++;
			break;
		case ESkillType.Arrow_Forward1:
			m_arrowEvent.forward1Count++;
			m_arrowEvent.forward2Count++;
			m_arrowEvent.updateArrow();
			break;
		case ESkillType.Arrow_Forward2:
			m_arrowEvent.forward2Count++;
			m_arrowEvent.updateArrow();
			break;
		case ESkillType.Arrow_Up:
		case ESkillType.Arrow_Up1:
		case ESkillType.Arrow_Up2:
			m_arrowEvent.upCount++;
			m_arrowEvent.downCount++;
			m_arrowEvent.updateArrow();
			break;
		case ESkillType.Arrow_Down:
			m_arrowEvent.downCount++;
			m_arrowEvent.updateArrow();
			break;
		case ESkillType.Change_LaserCannon:
		case ESkillType.Change_BigArrow:
		case ESkillType.Change_Track:
		case ESkillType.Change_Sputter:
		case ESkillType.Change_Radial:
		case ESkillType.Change_Sniper:
		case ESkillType.Change_Boomerang:
		case ESkillType.Change_FireBall:
		case ESkillType.Change_Sickle:
		case ESkillType.Change_Shuriken:
		case ESkillType.Change_Wave:
		case ESkillType.Change_Dumbbell:
		case ESkillType.Change_BombCircle:
		case ESkillType.Change_Bomb8:
		case ESkillType.Change_BombCross:
		case ESkillType.Change_Cross:
		case ESkillType.Change_Sword:
			// removeChange1 drops any other held change skill of the types it lists and returns it
			// to the pool before the arrow is switched, so at most one of those is held at a time.
			removeChange1(m_currentSkillList[index].type);
			m_arrowEvent.changHandArrow(m_currentSkillList[index].type);
			m_arrowEvent.changeArrow();
			m_playerEvent.changeArrow(m_currentSkillList[index].type);
			break;
		case ESkillType.Get_Shield:
		case ESkillType.Get_Shield1:
			// Shield and bodyguard are granted here only offline; when OnNet is set these branches
			// do nothing.
			if (Singleton<GameValues>.Instance.OnNet)
			{
			}
			else
			{
				m_playerEvent.getShield(0L);
			}
			break;
		case ESkillType.Get_Bodyguard:
		case ESkillType.Get_Bodyguard1:
			if (Singleton<GameValues>.Instance.OnNet)
			{
			}
			else
			{
				m_playerEvent.getShuriken(0L);
			}
			break;
		case ESkillType.Ability_Speed:
		case ESkillType.Ability_Speed2:
			// The move speed bonus applies to the local player only.
			if (m_playerEvent.playerType == EPlayerType.ePlayer)
			{
				m_playerEvent.moveSpeedBase += m_currentSkillList[index].value1;
			}
			break;
		case ESkillType.Pet_DirectionSameBaby:
		case ESkillType.Pet_TrackBaby:
		case ESkillType.Pet_ObliqueBaby:
		case ESkillType.Pet_Shuriken:
		case ESkillType.Pet_LaserCannonBaby:
		case ESkillType.Pet_SickleBaby:
		case ESkillType.Pet_BoomerangBaby:
		case ESkillType.Pet_BombCircle:
			// Pets are created here only offline.
			if (!Singleton<GameValues>.Instance.OnNet)
			{
				m_playerEvent.createBaby(m_currentSkillList[index].type);
			}
			break;
		// These barrage skills raise the forward count by 2 and 3 rather than by 1.
		case ESkillType.Barrage_ForwardTribble:
			m_arrowEvent.forwardCount += 2;
			m_arrowEvent.updateArrow();
			break;
		case ESkillType.Barrage_ForwardFour:
			m_arrowEvent.forwardCount += 3;
			m_arrowEvent.updateArrow();
			break;
		case ESkillType.Barrage_BackwardOne:
			m_arrowEvent.backwardCount++;
			m_arrowEvent.updateArrow();
			break;
		case ESkillType.Barrage_Four:
			m_arrowEvent.fourDorection = true;
			break;
		case ESkillType.Barrage_Continue3:
			m_arrowEvent.continueCount += 2;
			m_arrowEvent.updateArrow();
			break;
		// Each auto-fire skill stores its type and base interval. updateBaseAttributes copies
		// updateTimeInit into updateTime and divides it by every held skill's ModiHitInter.
		case ESkillType.Barrage_AutoArrow:
			m_arrowEvent.autoType = m_currentSkillList[index].type;
			m_arrowEvent.updateTimeInit = m_currentSkillList[index].value1;
			break;
		case ESkillType.Barrage_AK47:
			m_arrowEvent.autoType = m_currentSkillList[index].type;
			m_arrowEvent.updateTimeInit = m_currentSkillList[index].value1;
			break;
		case ESkillType.Barrage_Gatlin:
			m_arrowEvent.autoType = m_currentSkillList[index].type;
			m_arrowEvent.updateTimeInit = m_currentSkillList[index].value1;
			break;
		case ESkillType.Trajectory_CurveSmall:
		case ESkillType.Trajectory_CurveBig:
		case ESkillType.Trajectory_Fold:
		case ESkillType.Trajectory_Around:
		case ESkillType.Trajectory_RightAngle:
		case ESkillType.Trajectory_Random:
			// removeChange2 keeps at most one of CurveSmall, Fold and Around, returning a replaced
			// one to the pool. The other trajectory types are not removed by it.
			removeChange2(m_currentSkillList[index].type);
			m_arrowEvent.trajectory = m_currentSkillList[index].type;
			break;
		case ESkillType.Scale_Big2Small:
		case ESkillType.Scale_Small2Big:
		case ESkillType.Scale_Random:
			m_arrowEvent.scaleType = m_currentSkillList[index].type;
			break;
		case ESkillType.Melee_Fire:
		case ESkillType.Melee_LightSaber:
		case ESkillType.Melee_Sickle:
			// A melee skill also drops held change skills through removeChange1, and
			// removeChangeMelee drops LightSaber or Sickle unless it is the one being learned.
			removeChange1(m_currentSkillList[index].type);
			m_arrowEvent.isMelee = true;
			m_arrowEvent.meleeType = m_currentSkillList[index].type;
			break;
		case ESkillType.Special_Hawkeye1:
		case ESkillType.Special_Hawkeye2:
			if (m_playerEvent.playerType == EPlayerType.ePlayer)
			{
				Singleton<GameValues>.Instance.camera.transform.parent.GetComponent<CameraManager>().setSniper();
			}
			break;
		case ESkillType.Sight_Glass:
			m_arrowEvent.changeSightGlass();
			break;
		case ESkillType.ArenaLow_BigArrow:
			break;
		case ESkillType.ArenaLow_Garment:
		case ESkillType.ArenaLow_Garment1:
			break;
		case ESkillType.ArenaLow_Medicine:
			m_hpCtrl.HPReplySlow();
			break;
		case ESkillType.ArenaHeigh_LevelUpHPMax:
			m_playerEvent.leveluphpmax = true;
			break;
		// Both mushroom skills reapply the current scale through setPlayerScale.
		case ESkillType.ArenaHeigh_MagicMushroom:
			m_playerEvent.setPlayerScale(m_playerEvent.playerCurrentScale);
			break;
		case ESkillType.ArenaHeigh_SmallMushroom:
			m_playerEvent.setPlayerScale(m_playerEvent.playerCurrentScale);
			break;
		}
		// ModiHP is added to max HP on every learn, level-ups included.
		if (m_currentSkillList[index].ModiHP != 0f)
		{
			m_hpCtrl.addMaxHP(m_currentSkillList[index].ModiHP);
		}
		// Stats are recomputed after the effect, so any base value the switch changed feeds into
		// the multiplied values.
		m_playerEvent.babyAutoShoot();
		updateBaseAttributes();
		m_arrowEvent.updateArrow();
		// repel and arrowScale are multiplied, not recomputed from a base, so each learn compounds
		// them.
		m_playerEvent.repel *= m_currentSkillList[index].repel;
		m_playerEvent.arrowScale *= m_currentSkillList[index].arrowScale;
		// Removes every copy of the learned id from the pool so it is not offered again. A later
		// displacement can put it back through addToRandom.
		while (m_currentSkill.Contains(index))
		{
			m_currentSkill.Remove(index);
		}
		// Masking runs before resetSkill so the rebuilt draw list leaves out skills excluded by
		// those now held. resetSkill also discards whatever the previous draw list had left.
		removeMaskSkills();
		resetSkill();
	}

	/// <summary>
	/// Keeps the highest max HP reached in the current arena, with separate online and offline
	/// records, and saves only when the record is beaten. MaxHP is truncated to int for both the
	/// comparison and the stored value.
	/// </summary>
	private void updateArenaMaxHP()
	{
		if (Singleton<GameValues>.Instance.OnNet && Singleton<UserDataManager>.Instance.arenaData.arenaList[(int)Singleton<AgeManager>.Instance.arenaType].maxHPonline < (int)m_hpCtrl.MaxHP)
		{
			Singleton<UserDataManager>.Instance.arenaData.arenaList[(int)Singleton<AgeManager>.Instance.arenaType].maxHPonline = (int)m_hpCtrl.MaxHP;
			Singleton<UserDataManager>.Instance.SaveArenaData();
		}
		if (!Singleton<GameValues>.Instance.OnNet && Singleton<UserDataManager>.Instance.arenaData.arenaList[(int)Singleton<AgeManager>.Instance.arenaType].maxHPoffline < (int)m_hpCtrl.MaxHP)
		{
			Singleton<UserDataManager>.Instance.arenaData.arenaList[(int)Singleton<AgeManager>.Instance.arenaType].maxHPoffline = (int)m_hpCtrl.MaxHP;
			Singleton<UserDataManager>.Instance.SaveArenaData();
		}
	}

	/// <summary>
	/// For each of the twelve change types listed here other than _type, a held copy is dropped and
	/// returned to the pool; the melee skills are then handled the same way.
	/// </summary>
	private void removeChange1(ESkillType _type)
	{
		removeOldAndCanRerandom(_type, ESkillType.Change_BombCircle);
		removeOldAndCanRerandom(_type, ESkillType.Change_BombCross);
		removeOldAndCanRerandom(_type, ESkillType.Change_Boomerang);
		removeOldAndCanRerandom(_type, ESkillType.Change_Cross);
		removeOldAndCanRerandom(_type, ESkillType.Change_Dumbbell);
		removeOldAndCanRerandom(_type, ESkillType.Change_FireBall);
		removeOldAndCanRerandom(_type, ESkillType.Change_LaserCannon);
		removeOldAndCanRerandom(_type, ESkillType.Change_Radial);
		removeOldAndCanRerandom(_type, ESkillType.Change_Shuriken);
		removeOldAndCanRerandom(_type, ESkillType.Change_Sickle);
		removeOldAndCanRerandom(_type, ESkillType.Change_Sniper);
		removeOldAndCanRerandom(_type, ESkillType.Change_Track);
		removeChangeMelee(_type);
	}

	/// <summary>
	/// Dropping Melee_LightSaber or Melee_Sickle clears the melee state before the skill returns to
	/// the pool.
	/// </summary>
	private void removeChangeMelee(ESkillType _type)
	{
		if (_type != ESkillType.Melee_LightSaber && m_currentSkillList.ContainsKey((int)ESkillType.Melee_LightSaber))
		{
			m_currentSkillList.Remove((int)ESkillType.Melee_LightSaber);
			m_arrowEvent.isMelee = false;
			m_arrowEvent.meleeType = ESkillType.TYPE_END;
			addToRandom(ESkillType.Melee_LightSaber);
		}
		if (_type != ESkillType.Melee_Sickle && m_currentSkillList.ContainsKey((int)ESkillType.Melee_Sickle))
		{
			m_currentSkillList.Remove((int)ESkillType.Melee_Sickle);
			m_arrowEvent.isMelee = false;
			m_arrowEvent.meleeType = ESkillType.TYPE_END;
			addToRandom(ESkillType.Melee_Sickle);
		}
	}

	private void removeChange2(ESkillType _type)
	{
		removeOldAndCanRerandom(_type, ESkillType.Trajectory_CurveSmall);
		removeOldAndCanRerandom(_type, ESkillType.Trajectory_Fold);
		removeOldAndCanRerandom(_type, ESkillType.Trajectory_Around);
	}

	/// <summary>
	/// Does nothing when _remove is the skill being learned or is not held. Otherwise the held copy
	/// and its level are discarded, so a later relearn starts again at level 1.
	/// </summary>
	private void removeOldAndCanRerandom(ESkillType _type, ESkillType _remove)
	{
		if (_type != _remove && m_currentSkillList.ContainsKey((int)_remove))
		{
			m_currentSkillList.Remove((int)_remove);
			addToRandom(_remove);
		}
	}

	/// <summary>
	/// Adds the id to the pool once per occurrence in the current weight list, restoring its
	/// original weight; an id missing from that list is not added. It reads
	/// m_skillWeight[skillRandomMix], so initCurrentList must already have set skillRandomMix.
	/// </summary>
	private void addToRandom(ESkillType _remove)
	{
		int[] skillArray = Singleton<SkillManager>.Instance.m_skillWeight[skillRandomMix].ToArray();
		for (int i = 0; i < skillArray.Length; i++)
		{
			if (skillArray[i] == (int)_remove)
			{
				m_currentSkill.Add((int)_remove);
			}
		}
	}

	/// <summary>
	/// SkillManager.m_SkillMask may list, for a held skill's type, ids that skill excludes. Every
	/// copy of each such id is removed from the pool.
	/// </summary>
	private void removeMaskSkills()
	{
		foreach (KeyValuePair<int, SkillData> item in m_currentSkillList)
		{
			removeMaskSkillByIndex((int)item.Value.type);
		}
	}

	private void removeMaskSkillByIndex(int index)
	{
		if (!Singleton<SkillManager>.Instance.m_SkillMask.ContainsKey(index))
		{
			return;
		}
		List<int> templist = Singleton<SkillManager>.Instance.m_SkillMask[index];
		foreach (int temp in templist)
		{
			while (m_currentSkill.Contains(temp))
			{
				m_currentSkill.Remove(temp);
			}
		}
	}

	/// <summary>
	/// Copies the pool into the draw list. initCurrentList fills the pool only while no weight list
	/// has been chosen.
	/// </summary>
	public void resetSkill()
	{
		initCurrentList();
		m_currentSkillShow.Clear();
		foreach (int item in m_currentSkill)
		{
			m_currentSkillShow.Add(item);
		}
	}

	public int random()
	{
		// An exhausted draw list is refilled from the pool before picking.
		if (m_currentSkillShow.Count <= 0)
		{
			resetSkill();
		}
		// Range with int arguments excludes the upper bound, so the index is already below Count.
		// Example: a draw list of 7, 7, 9 yields 7 with chance 2/3; both 7s are then removed,
		// leaving only 9.
		int index = UnityEngine.Random.Range(0, m_currentSkillShow.Count) % m_currentSkillShow.Count;
		int skillId = m_currentSkillShow[index];
		while (m_currentSkillShow.Contains(skillId))
		{
			m_currentSkillShow.Remove(skillId);
		}
		return skillId;
	}

	/// <summary>
	/// Loads the weight table if it is empty, then picks one of its keys uniformly. 1 is returned
	/// when the table still has no keys after loading.
	/// </summary>
	private int randomMix()
	{
		List<int> templist = new List<int>();
		if (Singleton<SkillManager>.Instance.m_skillWeight.Count == 0)
		{
			Singleton<SkillManager>.Instance.m_skillWeight = LoadSkill.getSkillWeight(Singleton<AgeManager>.Instance.getSkillWeightPath());
		}
		foreach (KeyValuePair<int, List<int>> item in Singleton<SkillManager>.Instance.m_skillWeight)
		{
			templist.Add(item.Key);
		}
		if (templist.Count == 0)
		{
			return 1;
		}
		int index = UnityEngine.Random.Range(0, templist.Count) % templist.Count;
		if (!Singleton<SkillManager>.Instance.m_skillWeight.ContainsKey(templist[index]))
		{
			Singleton<SkillManager>.Instance.m_skillWeight = LoadSkill.getSkillWeight(Singleton<AgeManager>.Instance.getSkillWeightPath());
		}
		return templist[index];
	}

	/// <summary>
	/// Rebuilds current stats from the base values on every call, so each held skill's factors are
	/// applied once rather than piling up across calls. Example: base hit 10 with held skills of
	/// ModiHit 1.2 and 1.5 gives hit 18.
	/// </summary>
	public void updateBaseAttributes()
	{
		if (!m_playerEvent)
		{
			m_playerEvent = GetComponent<PlayerEvent>();
		}
		m_playerEvent.hit = m_playerEvent.baseHit;
		m_playerEvent.distance = m_playerEvent.baseDistance;
		m_playerEvent.defence = m_playerEvent.baseDefence;
		m_playerEvent.hitInter = m_playerEvent.baseHitInter;
		m_playerEvent.hitSpeed = m_playerEvent.baseHitSpeed;
		// hitted starts from PlayerEvent.hittedInit and is multiplied by 0.65 in the eHot arena.
		m_playerEvent.hitted = PlayerEvent.hittedInit;
		if (Singleton<AgeManager>.Instance.arenaType == EArenaType.eHot)
		{
			m_playerEvent.hitted *= 0.65f;
		}
		m_arrowEvent.updateTime = m_arrowEvent.updateTimeInit;
		// moveSpeed is not reset from a base value in this method. updateSpeed runs first for the
		// local player, and the loop then multiplies whatever moveSpeed holds.
		if (m_playerEvent.playerType == EPlayerType.ePlayer)
		{
			m_playerEvent.updateSpeed();
		}
		foreach (KeyValuePair<int, SkillData> item in m_currentSkillList)
		{
			m_playerEvent.hit *= item.Value.ModiHit;
			m_playerEvent.distance *= item.Value.ModiDistance;
			m_playerEvent.defence *= item.Value.ModiDefence;
			// Dividing by ModiHitInter shortens both the hit interval and the auto-fire interval
			// when the factor is above 1: an interval of 0.5 with a factor of 1.25 becomes 0.4.
			m_playerEvent.hitInter /= item.Value.ModiHitInter;
			m_arrowEvent.updateTime /= item.Value.ModiHitInter;
			m_playerEvent.hitSpeed *= item.Value.ModiArrowSpeed;
			m_playerEvent.moveSpeed *= item.Value.ModiSpeed;
		}
		// Special_NoBurden, ArenaLow_Garment and ArenaLow_Garment1 scale hitted by their value1. This
		// happens after hitted was reset to hittedInit and after the eHot arena factor of 0.65 was
		// applied.
		if (m_currentSkillList.ContainsKey((int)ESkillType.Special_NoBurden))
		{
			m_playerEvent.hitted *= m_currentSkillList[(int)ESkillType.Special_NoBurden].value1;
		}
		if (m_currentSkillList.ContainsKey((int)ESkillType.ArenaLow_Garment))
		{
			m_playerEvent.hitted *= m_currentSkillList[(int)ESkillType.ArenaLow_Garment].value1;
		}
		if (m_currentSkillList.ContainsKey((int)ESkillType.ArenaLow_Garment1))
		{
			m_playerEvent.hitted *= m_currentSkillList[(int)ESkillType.ArenaLow_Garment1].value1;
		}
		// Move speed is capped at 7.5 after all factors, and the local player's joystick speed is
		// then set to match on both axes.
		if (m_playerEvent.moveSpeed > 7.5f)
		{
			m_playerEvent.moveSpeed = 7.5f;
		}
		if (m_playerEvent.playerType == EPlayerType.ePlayer)
		{
			Singleton<GameValues>.Instance.moveJoy.GetComponent<EasyJoystick>().speed = Vector2.one * m_playerEvent.moveSpeed;
		}
	}

	/// <summary>
	/// Returns true only for the sixteen Change types listed. Any other id returns false, including
	/// ints outside the enum's named values.
	/// </summary>
	private bool isTrue(int key)
	{
		ESkillType type = (ESkillType)key;
		switch (type)
		{
		case ESkillType.Change_LaserCannon:
		case ESkillType.Change_BigArrow:
		case ESkillType.Change_Track:
		case ESkillType.Change_Sputter:
		case ESkillType.Change_Radial:
		case ESkillType.Change_Sniper:
		case ESkillType.Change_Boomerang:
		case ESkillType.Change_FireBall:
		case ESkillType.Change_Sickle:
		case ESkillType.Change_Shuriken:
		case ESkillType.Change_Wave:
		case ESkillType.Change_Dumbbell:
		case ESkillType.Change_RotateBall:
		case ESkillType.Change_BombCircle:
		case ESkillType.Change_Bomb8:
		case ESkillType.Change_BombCross:
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// The body runs only while skillRandomMix is -1. It picks a weight list, reloads the table if
	/// that key is missing, and appends every entry, repeats included, to the pool. Later calls
	/// leave the pool unchanged.
	/// </summary>
	private void initCurrentList()
	{
		if (skillRandomMix == -1)
		{
			skillRandomMix = randomMix();
			if (!Singleton<SkillManager>.Instance.m_skillWeight.ContainsKey(skillRandomMix))
			{
				Singleton<SkillManager>.Instance.m_skillWeight = LoadSkill.getSkillWeight(Singleton<AgeManager>.Instance.getSkillWeightPath());
			}
			foreach (int item in Singleton<SkillManager>.Instance.m_skillWeight[skillRandomMix])
			{
				m_currentSkill.Add(item);
			}
		}
	}
}
