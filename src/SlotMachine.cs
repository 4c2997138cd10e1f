/*
 * Runs a three-reel slot that picks the skill choices. Spin checks the player, stops any running
 * roll, shows the panel, and rebuilds the reels with InitArena. DoRoll then drives each reel with
 * RollCells messages on a staggered count. After a fixed 2 s, FindMatch reads the tiles sitting
 * near y = 0 into SkillManager and allows choosing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// 老虎机实现
public class SlotMachine : MonoBehaviour
{
  // 小球的预制
  public GameObject cellItemPrefab;
  // 出现的3个大球的节点
  private Transform[] lines;
  // 小球列表
  public Tile[] items;
  // 是否自动启动
  public bool isAuto;
  // 小球列表
  private Line[] lineList;
  // 总共有几个小球
  private int totalSymbols;
  // 出现小球的位置
  public static int POS = 150;
  // 总共有多少行
  private int totalLine = 3;
  // 小球的大小
  public Vector3 cellSize = new Vector3(1.6f, 1.4f, 1);
  // 是否能输入
  private bool isInput = true;
  // 是否能出现老虎机
  private bool isInit = false;

  // 入口程序
  void Start()
  {
    totalSymbols = PayData.totalSymbols;
    isInput = true;
  }

  // 初始化老虎机父节点
  private void InitArena()
  {
    // Removes the reel roots Base001 to Base003 left by an earlier spin before building new ones.
    for (int i = 1; i <= 3; i++)
    {
      string name = "Base00" + i;
      Transform b = transform.Find(name);
      if (b != null)
      {
        Destroy(b.gameObject);
      }
    }

    lines = new Transform[totalLine];
    lineList = new Line[totalLine];
    //arena
    for (int i = 0; i < totalLine; i++)
    {
      GameObject arena = new GameObject();
      arena.name = "Base" + (i + 1).ToString("000");
      arena.transform.parent = transform;
      arena.transform.localScale = Vector3.one;
      arena.transform.localPosition = Vector3.zero;

      GameObject line = new GameObject();
      line.transform.parent = arena.transform;
      Line lineScript = line.AddComponent<Line>();
      lineScript.idx = i;
      Transform l = line.transform;
      lines[i] = l;
      l.parent = arena.transform;

      float screen = 1.0f;
      // screen is 1.0, so pos is 150 and the reels sit at x = -150, 0 and 150.
      int pos = (int)(POS * screen);
      l.localPosition = new Vector3(-pos + i * pos, 0, 0);
      l.localScale = Vector3.one;
      line.name = "Line" + (i + 1).ToString("000");

      lineScript.items = new Tile[PayData.totalCell];
      for (int j = 0; j < PayData.totalCell; j++)
      {
        GameObject ball = GameObject.Instantiate(cellItemPrefab);
        ball.name = "Tile" + (j + 1).ToString("000");
        Transform ballTransform = ball.transform;
        Tile Tile = ball.GetComponent<Tile>();
        // 用老虎机的实例初始化
        Tile.slotMachine = this;
        // If the player is missing or dead during the build, the panel is hidden and the build
        // stops there.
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
        // Each new tile starts as type 1; RollCells assigns random types as the reel turns.
        int ra = 1;
        Tile.SetTileType(ra);
        Tile.lineScript = lineScript;
        // 一行里添加一个小人
        lineScript.items[j] = Tile;
        // 小人id
        Tile.idx = j;
        // 父节点就是每一行的个数
        ballTransform.parent = l;
        // Tiles stack downward 130 apart. With three tiles they sit at y = 390, 260 and 130.
        ballTransform.localPosition = new Vector3(0, 390 * screen - j * 130 * screen, 0);
        ballTransform.localScale = Vector3.one;
        ballTransform.localRotation = Quaternion.identity;
      }
      lineScript.idx = i;
      lineList[i] = lineScript;
    }
    //arena end

    items = GetComponentsInChildren<Tile>();
    isInit = true;
  }

  // 启动老虎机方法
  public void DoSpin()
  {
    // isAuto blocks only this manual entry; Spin itself ignores it.
    if (isAuto) return;
    Spin();
  }

  // 启动老虎机方法
  public void Spin()
  {
    if(!Singleton<GameValues>.Instance.player) return;
    if (Singleton<GameValues>.Instance.player.GetComponent<PlayerEvent>().getIsDead()) return;
    reset();
    // Choosing stays locked until FindMatch sets this back to true.
    Singleton<GameValues>.Instance.canChooseSkill = false;
    if (Singleton<SkillManager>.Instance.SkillObject != null)
    {
      Singleton<SkillManager>.Instance.SkillObject.SetActive(true);
    }
    if (Singleton<GameValues>.Instance.m_skillController != null)
    {
      Singleton<GameValues>.Instance.m_skillController.resetSkill();
    }

    if (Singleton<SkillManager>.Instance.isFirstChoose)
    {
      // The guide label is shown on the first choice unless the game is online and the player's
      // getIsWudi is false.
      bool hasLabel = true;
      if(Singleton<GameValues>.Instance.player &&
        Singleton<GameValues>.Instance.OnNet &&
        !Singleton<GameValues>.Instance.player.GetComponent<PlayerEvent>().getIsWudi())
      {
        hasLabel = false;
      }
      if(hasLabel){
        Singleton<GuideManager>.Instance.addChooseSkillLabel();
      }
    }

    // reset above has already set isInput to true before this check.
    if (!isInput) return;
    InitArena();
    isInit = true;

    DoRoll();
    Singleton<SkillManager>.Instance.setButtonEnable(false);
  }

  // 滚动方法
  private void DoRoll()
  {
    for (int i = 0; i < totalLine; i++)
    {
      Transform line = lines[i];
      int index = i;
      // Reel i rolls 8 + 3i times, 0.1s apart (8, 11, 14), so the reels stop left to right. `line`
      // and `index` are declared inside the loop, so each closure keeps its own reel.
      StartCoroutine(RepeatAction(0.1f, 8+i*3, () =>
        {
                line.SendMessage("RollCells", new SkillIndexClass { index = index, value = true }, SendMessageOptions.DontRequireReceiver);
              }, () =>
        {
        }, () =>
        {
                line.SendMessage("RollCells", new SkillIndexClass { index = index, value = false }, SendMessageOptions.DontRequireReceiver);
              }));
    }
    isInput = false;
    // The reels finish stepping by 0.7, 1.0 and 1.3 s. The 2 s delay gives the last tween time to
    // settle before tiles are read.
    StartCoroutine(DelayAction(2f, () =>
    {
      isInput = true;
      FindMatch();
    }));
  }

  // 延迟操作
  IEnumerator DelayAction(float dTime, System.Action callback) 
  {
    yield return new WaitForSeconds(dTime);
    callback();
  }

  // 滚动次数
  IEnumerator RepeatAction(float dTime, int count, System.Action callback1, System.Action callback2, System.Action callback3) 
  {
    // Every call but the last passes true, and the last passes false. With count 8 there are seven
    // true rolls and one false roll, at t = 0 to 0.7 s.
    if (count > 1) 
    {
      callback1();
    }
    else
    {
      callback3();
    }
    if (--count > 0) 
    {
      if (count == 1) callback2();
      yield return new WaitForSeconds(dTime);
      //循坏调用，达到重复演示的的效果，当count减到0时结束。
      StartCoroutine(RepeatAction(dTime, count, callback1, callback2, callback3));
    }
  }

  // 查看小球集合
  private void FindMatch()
  {
    int index = 0;
    // 存储小球类型
    List<int> skillIndex = new List<int>();
    // 遍历line父节点
    for (int i = 0; i < lines.Length; i++)
    {
      Line line = lines[i].GetComponent<Line>();
      // 遍历所有子节点
      for (int j = 0; j < line.items.Length; j++)
      {
        // Only tiles whose local y lies between -30 and 10 count as landed in the window.
        if (line.items[j].transform.localPosition.y <= 10f && line.items[j].transform.localPosition.y >= -30f)
        {
          skillIndex.Add(line.items[j].GetTileType());
          // index runs across all reels, so choices are numbered left to right, matching addSkill
          // below.
          Singleton<SkillManager>.Instance.addSkillObject(index, line.items[j].gameObject);
          index++;
        }
      }
    }

    // 添加技能
    for (int i = 0; i < skillIndex.Count; i++)
    {
      Singleton<SkillManager>.Instance.addSkill(i, skillIndex[i]);
    }
    Singleton<GameValues>.Instance.canChooseSkill = true;
    Singleton<SkillManager>.Instance.setButtonEnable(true);
  }

  // 重置属性
  public void reset()
  {
    // This also cancels a pending FindMatch, so an interrupted spin never unlocks choosing.
    StopAllCoroutines();
    isInput = true;
  }
}
