/*
 * Drives the panel that offers three skill choices. onStart finds the three buttons and the
 * SlotMachine under SkillObject, wires click and press handlers, and calls reset. After a spin,
 * SlotMachine fills skillShow and skillObject through addSkill and addSkillObject. A click passes
 * the chosen id to switchSkillType, which applies the skill and clears the slots. If showSkill
 * asked for more spins while the panel was open, switchSkillType starts the next one.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class SkillManager : Singleton<SkillManager>
{
  // 技能数量
  public int skillCount = 0;

  public GameObject SkillObject;

  private int iindex = 0;

  private SlotMachine slotMachine;

  public SkillClass[] skill = new SkillClass[3];

  public Dictionary<int, SkillData> m_SkillList = new Dictionary<int, SkillData>();
  public Dictionary<int, SkillContent> m_skillContent = new Dictionary<int, SkillContent>();

  //Mask列表
  public Dictionary<int, List<int>> m_SkillMask = new Dictionary<int, List<int>>();

  //权重列表
  public Dictionary<int, List<int>> m_skillWeight = new Dictionary<int, List<int>>();

  // 所有的技能
  public List<int> m_currentSkillShow = new List<int>();

  //已选技能ID
  public JsonData m_mySkill = new JsonData();

  // 选择的技能
  private int[] skillShow = new int[3];

  private PlayerEvent m_playerEvent;

  private ArrowEvent m_arrowEvent;

  // 选择技能的父节点
  private GameObject[] skillObject = new GameObject[3];

  // 选择技能的原始的y值
  private float[] skillPosY = new float[3];

  // 是否被按下
  private bool[] skillPress = new bool[3];

  // 是否是第一次选择
  public bool isFirstChoose = true;

  // 检测是否移动到偏移量的位置
  private float piany = 10f;

  public void onStart()
  {
    // m_mySkill starts as a list holding -1, and reset rebuilds it the same way.
    m_mySkill.Add(-1);
    // The panel sits near the bottom edge and shifts with screen width. At 1920×1080 the y value
    // is -540 + 50 + 1920/900×50 ≈ -383.3. Screen.height / 2 is integer division.
    SkillObject.transform.localPosition = new Vector3(0, -Screen.height / 2 + 50 + Screen.width / 900f * 50, SkillObject.transform.localPosition.z);

    skill[0] = new SkillClass();
    skill[1] = new SkillClass();
    skill[2] = new SkillClass();
    skill[0].obj = SkillObject.transform.Find("Panel").Find("skill1").gameObject;
    skill[1].obj = SkillObject.transform.Find("Panel").Find("skill2").gameObject;
    skill[2].obj = SkillObject.transform.Find("Panel").Find("skill3").gameObject;

    slotMachine = SkillObject.transform.Find("Panel").transform.Find("SlotMachine").GetComponent<SlotMachine>();

    // Each button is bound to a fixed slot, 0 to 2, of skillShow.
    UIEventListener.Get(skill[0].obj).onClick = SkillFirstClick;
    UIEventListener.Get(skill[1].obj).onClick = SkillSecondClick;
    UIEventListener.Get(skill[2].obj).onClick = SkillThirdClick;

    // 是否被按下
    for (int i = 0; i < 3; i++)
    {
      skillPress[i] = false;
      setButtonPress(i);
    }
    reset();
  }

  public void setButtonEnable(bool state)
  {
    for (int i = 0; i < 3; i++)
    {
      // Spin disables the buttons while the reels roll, and FindMatch enables them again.
      if (i < skill.Length && skill[i].obj && skill[i].obj.GetComponent<UIButton>())
      {
        skill[i].obj.GetComponent<UIButton>().enabled = state;
      }
    }
  }

  // 设置按钮按下的状态
  private void setButtonPress(int index)
  {
    // The lambdas capture index, so each button moves only its own slot's tile. Pressing drops
    // that tile by piany (10 units) and hides arrowJoy; releasing restores both.
    UIEventListener.Get(skill[index].obj).onPress += (go, state) =>
    {
      // skillObject entries are null until FindMatch fills them and after switchSkillType clears
      // them, so presses then change nothing.
      if (!skillObject[index]) return;

      if (state)
      {
        skillPress[index] = true;
        skillObject[index].transform.localPosition = new Vector3(0, -piany, 0);
        if (Singleton<GameValues>.Instance.arrowJoy)
        {
          Singleton<GameValues>.Instance.arrowJoy.SetActive(false);
        }
      }
      else
      {
        skillPress[index] = false;
        skillObject[index].transform.localPosition = Vector3.zero;
        if (Singleton<GameValues>.Instance.arrowJoy)
        {
          Singleton<GameValues>.Instance.arrowJoy.SetActive(true);
        }
      }
    };
    // button拖动回到按钮上
    UIEventListener.Get(skill[index].obj).onDragOver += (go) =>
    {
      if (!skillObject[index]) return;
      // A drag back over the button re-sinks the tile only while the press is still held.
      if (!skillPress[index])
      {
        return;
      }
      skillObject[index].transform.localPosition = new Vector3(0, -piany, 0);
    };
    // button拖动外面放手
    UIEventListener.Get(skill[index].obj).onDragOut += (go) =>
    {
      if (!skillObject[index]) return;
      skillObject[index].transform.localPosition = Vector3.zero;
    };
  }

  // 点击第一个技能
  public void SkillFirstClick(GameObject obj)
  {
    // canChooseSkill is false from Spin until FindMatch, so clicks during a roll are ignored.
    if (!Singleton<GameValues>.Instance.canChooseSkill) return;
    SkillObject.SetActive(false);
    switchSkillType(skillShow[0]);
    Singleton<EnemyManager>.Instance.isShowingMachine = false;

    Singleton<GuideManager>.Instance.removeChooseSkillLabel();
  }

  // 点击第二个技能
  public void SkillSecondClick(GameObject obj)
  {
    if (!Singleton<GameValues>.Instance.canChooseSkill) return;
    SkillObject.SetActive(false);
    switchSkillType(skillShow[1]);
    Singleton<EnemyManager>.Instance.isShowingMachine = false;

    Singleton<GuideManager>.Instance.removeChooseSkillLabel();
  }

  // 点击第三个技能
  public void SkillThirdClick(GameObject obj)
  {
    if (!Singleton<GameValues>.Instance.canChooseSkill) return;
    SkillObject.SetActive(false);
    switchSkillType(skillShow[2]);
    Singleton<EnemyManager>.Instance.isShowingMachine = false;

    Singleton<GuideManager>.Instance.removeChooseSkillLabel();
  }

  // 显示技能方法
  public void showSkill()
  {
    // With no player, or a dead one, the panel is hidden and no spin starts.
    if(!Singleton<GameValues>.Instance.player)
    {
      Singleton<SkillManager>.Instance.SkillObject.SetActive(false);
      Singleton<GuideManager>.Instance.removeChooseSkillLabel();
      return;
    }
    if (Singleton<GameValues>.Instance.player.GetComponent<PlayerEvent>().getIsDead())
    {
      Singleton<SkillManager>.Instance.SkillObject.SetActive(false);
      Singleton<GuideManager>.Instance.removeChooseSkillLabel();
      return;
    }
    // While the panel is open, a request is counted instead of spun. For example, two calls leave
    // skillCount at 2, and each later choice replays one spin.
    if (SkillObject.active)
    {
      skillCount++;
      return;
    }
    slotMachine.Spin();
  }

  // 选择技能方法
  private void switchSkillType(int index)
  {
    // The first choice restores both joysticks and sets Time.timeScale to 1.
    if (isFirstChoose)
    {
      Singleton<GuideManager>.Instance.removeChooseSkillLabel();
      Singleton<GameValues>.Instance.moveJoy.SetActive(true);
      Singleton<GameValues>.Instance.arrowJoy.SetActive(true);
      isFirstChoose = false;
      Time.timeScale = 1f;
    }
    // -1 marks an empty slot (see resetSkill). The panel is already hidden, but no skill is
    // granted; a queued spin still runs.
    if (index != -1)
    {
      Singleton<TipsManager>.Instance.showTips(index);
      Singleton<GameValues>.Instance.m_skillController.switchSkillType(index);
      // The id must be a key in m_SkillList, or this lookup throws.
      int ContentID = m_SkillList[index].ContentID;
      Singleton<UserDataManager>.Instance.setNewCollect(ContentID);
    }
    // Clearing the slot objects makes the press handlers return early until the next FindMatch.
    for (int i = 0; i < 3; i++)
    {
      skillObject[i] = null;
    }
    resetSkill();
    // Consumes one queued request, so showSkill and choices stay balanced.
    if (skillCount > 0)
    {
      skillCount--;
      slotMachine.Spin();
    }
  }

  // 初始化技能
  public void resetSkill()
  {
    for (int i = 0; i < skillShow.Length; i++)
    {
      skillShow[i] = -1;
    }
  }

  // 添加技能方法
  public void addSkill(int index, int type)
  {
    // index is expected to be 0, 1 or 2; skillShow has three entries.
    skillShow[index] = type;
  }

  // 添加技能的object
  public void addSkillObject(int index, GameObject obj)
  {
    skillObject[index] = obj;
  }

  // 获得玩家选择技能列表
  public JsonData getMySkillList()
  {
    return m_mySkill;
  }

  public void reset()
  {
    // reset does nothing until a player exists.
    if (!Singleton<GameValues>.Instance.player) return;
    skillCount = 0;
    m_playerEvent = Singleton<GameValues>.Instance.player.GetComponent<PlayerEvent>();
    m_arrowEvent = Singleton<GameValues>.Instance.player.GetComponent<ArrowEvent>();
    Singleton<GameValues>.Instance.m_skillController.m_currentSkillList.Clear();
    m_mySkill.Clear();
    m_mySkill.Add(-1);
    resetSkill();
    // Offline, the first spin is invoked by name after 0.1 s, and spin skips it on the first game.
    if (!Singleton<GameValues>.Instance.OnNet)
    {
      Invoke("spin", 0.1f);
    }
    
    // Both joystick axes get moveSpeed, and the player's speed is taken from the x component.
    Singleton<GameValues>.Instance.moveJoy.GetComponent<EasyJoystick>().speed = Vector2.one * Singleton<GameValues>.Instance.m_playerEvent.moveSpeed;
    m_playerEvent.setSpeed(Singleton<GameValues>.Instance.moveJoy.GetComponent<EasyJoystick>().speed.x);
    if (!Singleton<GameValues>.Instance.OnNet)
    {
      // Hit points are reset only offline.
      m_playerEvent.setHP(HPController.MAXHPINIT);
    }
  }

  private void spin()
  {
  	if(!Singleton<UserDataManager>.Instance.getIsFirstGame())
  	{
  	  slotMachine.Spin();
  	}
  }

  /// <summary>
  /// Unlike reset, clear hides the panel and drops queued spins but leaves m_mySkill and the skill
  /// controller untouched.
  /// </summary>
  public void clear()
  {
    Singleton<EnemyManager>.Instance.isShowingMachine = false;
    SkillObject.SetActive(false);
    Singleton<GuideManager>.Instance.removeChooseSkillLabel();
    skillCount = 0;
    for (int i = 0; i < 3; i++)
    {
      skillPress[i] = false;
    }
    resetSkill();
  }
}
