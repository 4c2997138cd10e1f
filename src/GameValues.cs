/*
 * Holds the shared scene references and per-match state for a game session and drives its
 * lifecycle. onStart must run first, because it caches the rank labels and fills the name pool
 * that getRandomName draws from. playAgain starts a match: it sets the arena overlay, shows the
 * joysticks and calls reset, which spawns the local player when offline; it then either starts the
 * guide or starts foods. resetAndPause tears the match down through clear. createPlayer and
 * createPlayerFromNet both cache the player's SkillController and PlayerEvent, which the
 * leaderboard methods read. The leaderboard is filled from AI scores offline or from server JSON
 * rows online.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.UI;

/// <summary>
/// 游戏中一些通用数据
/// </summary>
public class GameValues : Singleton<GameValues> {
    /// <summary>
    /// 是否联网
    /// </summary>
    public bool isUpdateNetNail = false;
    /// <summary>
    /// 是否测试AI
    /// </summary>
    public bool isTestPlayer = false;
    public bool isTesting = false;

    /// <summary>
    /// 渠道
    /// </summary>
    public ChannelType channel;

    /// <summary>
    /// When true during an online match, playAgain skips initFoods and leaves foods to the network
    /// side.
    /// </summary>
    public bool isUpdateNetFood = true;

    /// <summary>
    /// Selects online mode. reset then skips local player and skill setup, and resetAndPause quits
    /// the socket task loop.
    /// </summary>
    public bool OnNet = false;
    /// <summary>
    /// 玩家物体
    /// </summary>
    public GameObject player;
    /// <summary>
    /// 箭的父对象
    /// </summary>
    public GameObject ArrowObjects;

    public GameObject Background;
    /// <summary>
    /// 食物父对象
    /// </summary>
    public GameObject ObstacleObjects;

    public GameObject ExpObjects;

    public GameObject HPObjects;
    /// <summary>
    /// AI对象父对象
    /// </summary>
    public GameObject AIObjects;
    /// <summary>
    /// 经验球预设
    /// </summary>
    public GameObject ExpObj;
    /// <summary>
    /// 生命球预设
    /// </summary>
    public GameObject HPObj;

    /// <summary>
    /// Must carry a UISlider, whose value onStart sets to zero.
    /// </summary>
    public GameObject ExpArticle;

    /// <summary>
    /// 摇杆对象
    /// </summary>
    public GameObject moveJoy;
    /// <summary>
    /// Second EasyJoystick. reset enables it, and resetAndPause and playAgain hide and show it
    /// together with moveJoy.
    /// </summary>
    public GameObject arrowJoy;
    /// <summary>
    /// 引导界面
    /// </summary>
    public GameObject GuideUI;
    /// <summary>
    /// 游戏界面
    /// </summary>
    public GameObject GameUI;
    public GameObject StartUI;
    /// <summary>
    /// Must contain children named panel1 and label3, which GuideManager looks up by name.
    /// </summary>
    public GameObject UIRoot;
    /// <summary>
    /// 主相机
    /// </summary>
    public GameObject camera;
    /// <summary>
    /// 排行榜
    /// </summary>
    public GameObject rankObject;
    /// <summary>
    /// 宝宝父对象
    /// </summary>
    public GameObject BabyObjects;
    /// <summary>
    /// 反馈界面
    /// </summary>
    public GameObject UITipsPanel;
    /// <summary>
    /// 相机震动动画
    /// </summary>
    public Animation cameraShakeAni;

    /// <summary>
    /// 墙
    /// </summary>
    public GameObject wall;
    public GameObject BG;

    /// <summary>
    /// Must have children named "bg (1)" and "bg (2)". onStart moves their renderers to the dark
    /// sorting layer, and updateByArena shows the object only in dark arenas.
    /// </summary>
    public Transform screenshadow1;

    /// <summary>
    /// onStart replaces this with the RankScaler's labelList. The leaderboard writes top rows from
    /// index 0 and the local player's own row at index 5, so the list needs at least six labels.
    /// </summary>
    private List<UILabel> m_rankList = new List<UILabel>();
    /// <summary>
    /// 随机名字list
    /// </summary>
    public List<string> m_nameList = new List<string>();

    /// <summary>
    /// Draw pool copied from m_nameList. getRandomName removes each name it returns and refills the
    /// pool when fewer than 10 remain.
    /// </summary>
    public List<string> m_currentNameList = new List<string>();
    /// <summary>
    /// 名星
    /// </summary>
    public List<BeatData> m_beatList = new List<BeatData>();
    /// <summary>
    /// 昵称
    /// </summary>
    public string nickname;
    /// <summary>
    /// 当前经验
    /// </summary>
    public int currentExp;
    /// <summary>
    /// 经验球
    /// </summary>
    public int Lv1Exp = 10;
    /// <summary>
    /// 玩家可以选技能
    /// </summary>
    public bool canChooseSkill = false;
    /// <summary>
    /// 玩家技能控制器
    /// </summary>
    public SkillController m_skillController = null;
    /// <summary>
    /// 玩家事件
    /// </summary>
    public PlayerEvent m_playerEvent = null;
    /// <summary>
    /// 技能随即
    /// </summary>
    public int skillRandomMix = 0;
    public GameObject joyparent;
    /// <summary>
    /// Set to Time.time each time playAgain runs.
    /// </summary>
    public float enterGameTime = 0;

    public int skinID;

    /// <summary>
    /// Level counter sent with SendEndLevel. It starts at 1 and goes up by one on each
    /// resetAndPause.
    /// </summary>
    private int levelNum = 1;
    /// <summary>
    /// Highlight color for the local player's rank rows. Every other row uses otherColor, which is
    /// white.
    /// </summary>
    private Color myColor = new Color(0.972549f, 0.9411765f, 0.12941177f);
    private Color otherColor = new Color(1.0f, 1.0f, 1.0f);

	/// <summary>
	/// Prepares per-session state and must run before the leaderboard or getRandomName are used.
	/// The name pool is rebuilt as a copy, so removing names from m_currentNameList leaves
	/// m_nameList intact.
	/// </summary>
	public void onStart()
	{
		ExpArticle.GetComponent<UISlider>().value = 0f;
        m_rankList = rankObject.GetComponent<RankScaler>().labelList;
		m_nameList.Clear();
		m_currentNameList.Clear();
		m_nameList = LoadSkill.getNameList();
		
        for (int i = 0; i < m_nameList.Count; i++)
        {
			m_currentNameList.Add(m_nameList[i]);
        }
		m_playerRandom.Add(new Vector4(-29, -29, -13, -7));
		m_playerRandom.Add(new Vector4(13, -29, 29, -7));
		m_playerRandom.Add(new Vector4(-29, 7, -13, 29));
		m_playerRandom.Add(new Vector4(13, 7, 29, 29));

		// The child names must match exactly. If a child is missing, Find returns null and this
		// line throws.
		screenshadow1.Find("bg (1)").GetComponent<MeshRenderer>().sortingLayerName = "dark";
		screenshadow1.Find("bg (2)").GetComponent<MeshRenderer>().sortingLayerName = "dark";
	}

	private List<Vector4> m_playerRandom = new List<Vector4>();
	public static float g_FindTime = 2f;
    /// <summary>
    /// 重置
    /// </summary>
    public void reset()
    {
        // Offline only: spawn the local player and bind the move joystick's X and Y axis
        // transforms to it. Online, createPlayerFromNet does both when the server data arrives.
        if (!Singleton<GameValues>.Instance.OnNet)
        {
            createPlayer();
            moveJoy.GetComponent<EasyJoystick>().XAxisTransform = player.transform;
            moveJoy.GetComponent<EasyJoystick>().YAxisTransform = player.transform;
        }
        // Both joysticks are enabled in either mode, and the move speed is set to (5, 5).
        moveJoy.GetComponent<EasyJoystick>().enabled = true;
        arrowJoy.GetComponent<EasyJoystick>().enabled = true;
		moveJoy.GetComponent<EasyJoystick>().speed = Vector2.one * 5;
        Singleton<AIManager>.Instance.reset();
        // AI and level state are reset in both modes, but skill state is reset only offline.
        if (!Singleton<GameValues>.Instance.OnNet)
        {
            Singleton<SkillManager>.Instance.reset();
        }
        Singleton<LevelManager>.Instance.reset();
        // CameraManager sits on the camera's parent, not on the camera object itself.
        camera.transform.parent.GetComponent<CameraManager>().resetCamera();
    }

    /// <summary>
    /// 创建主玩家
    /// </summary>
    /// <returns></returns>
    public GameObject createPlayer()
    {
        // Any previous player object is destroyed before the reference is replaced by the new one.
        if (player)
        {
            GameObject.Destroy(player);
        }
        // Builds a body prefab plus a skin prefab chosen by id, so skin 3 loads player/skin/pp3.
        // The skin is attached as child "pp" one unit below the body.
        player = Instantiate(Resources.Load("player/player0")) as GameObject;
		int skinId = Singleton<UserDataManager>.Instance.getSkinId();
        string path = "player/skin/pp" + skinId;
        GameObject uiobj = Instantiate(Resources.Load(path)) as GameObject;
        uiobj.transform.parent = player.transform;
        uiobj.transform.localPosition = new Vector3(0, -1, 0);
        uiobj.transform.name = "pp";
        player.GetComponent<CheckController>().check();
        // Parented under GameUI, so deactivating GameUI also hides the player.
        player.transform.parent = GameUI.transform;
        float mapSize = Singleton<MapRandomer>.Instance.mapSize / 2f - 1f;
		// randomPosition picks x and z, and the height is fixed at 1.
		Vector2 position = randomPosition();
        player.transform.position = new Vector3(position.x, 1f, position.y);
        // These cached components are read later: totalCount by updateScoresOffline, and the death
        // check by updateScoresOnline.
        m_skillController = player.GetComponent<SkillController>();
        m_playerEvent = player.GetComponent<PlayerEvent>();
        m_playerEvent.setName(Singleton<UserDataManager>.Instance.getNickName());
		m_playerEvent.skinId = skinId;
        m_playerEvent.initBody();

        // In AI test mode the local player also gets an AIController.
        if (isTestPlayer)
        {
            player.AddComponent<AIController>();
        }

        return player;
    }

	/// <summary>
	/// Returns a uniform point inside the square map, keeping a one-unit margin. For mapSize 60,
	/// each axis ranges from -30+1 = -29 to 30-1 = 29.
	/// </summary>
	public Vector2 randomPosition()
	{
        float x = UnityEngine.Random.Range(-Singleton<MapRandomer>.Instance.mapSize / 2f + 1f, Singleton<MapRandomer>.Instance.mapSize / 2f - 1f);
        float z = UnityEngine.Random.Range(-Singleton<MapRandomer>.Instance.mapSize / 2f + 1f, Singleton<MapRandomer>.Instance.mapSize / 2f - 1f);
        return new Vector2(x, z);
	}

    /// <summary>
    /// Online counterpart of createPlayer. It assembles body and skin the same way, but name, skin
    /// and position come from the server. Only x and z of posNet are used, and y is forced to 1.
    /// </summary>
    public GameObject createPlayerFromNet(Vector3 posNet,string name,int skinId)
    {
        if (player)
        {
            GameObject.Destroy(player);
        }
        player = Instantiate(Resources.Load("player/player0")) as GameObject;
        string path = "player/skin/pp" + skinId;
        GameObject uiobj = Instantiate(Resources.Load(path)) as GameObject;
        uiobj.transform.parent = player.transform;
        uiobj.transform.localPosition = new Vector3(0, -1, 0);
        uiobj.transform.name = "pp";

        player.GetComponent<CheckController>().check();
        player.transform.parent = GameUI.transform;
        PlayerEvent playerEvent = player.GetComponent<PlayerEvent>();
        playerEvent.skinId = skinId;
        playerEvent.setName(name);
        playerEvent.initBody();
        Vector3 pos = player.transform.position;
        pos.x = posNet.x;
        pos.z = posNet.z;
        pos.y = 1;
        player.transform.position = pos;
        m_skillController = player.GetComponent<SkillController>();
        m_playerEvent = player.GetComponent<PlayerEvent>();
        // The test AI is attached here only when Debugger.ifStartUIShowTesting is also set.
        if (isTestPlayer && Debugger.ifStartUIShowTesting)
        {
            player.AddComponent<AIController>();
        }

        // The move joystick is bound here because reset skips that step when OnNet is true.
        moveJoy.GetComponent<EasyJoystick>().XAxisTransform = player.transform;
        moveJoy.GetComponent<EasyJoystick>().YAxisTransform = player.transform;

        return player;
    }

    /// <summary>
    /// 停止
    /// </summary>
    public void resetAndPause()
    {
        // Ends a match: hides the joysticks, clears the scene and the in-game flag, reports the
        // level end, resets foods and map, then hides GameUI. The null checks let it run when the
        // joystick references are not set.
        if (moveJoy)
        {
            moveJoy.SetActive(false);
        }

        if (arrowJoy)
        {
            arrowJoy.SetActive(false);
        }

        
		clear();
		setIsInGame(false);

        // Reports the finished level number, then advances it for the next match.
        UmengUtils.m_builder.SendEndLevel(levelNum);
        levelNum++;
        if (player)
        {
            GameObject.Destroy(player);
        }
        Singleton<FoodsManager>.Instance.onStart();
        Singleton<MapRandomer>.Instance.onStart();
        GameUI.SetActive(false);
        // Marks the close as a game exit before the online socket loop is quit.
        Singleton<TempNetData>.Instance.closeType = CloseType.E_Type_Exit_Game;
        if (OnNet)
        {

            // Online only: stops the native task loop for the configured socket name.
            NetDll.u2_quitTaskLoop(NetConfig.SocketName);
        }
    }

    /// <summary>
    /// 重新开始
    /// </summary>
    /// <returns></returns>
    public bool playAgain()
    {
        // Starts a match and returns false when the first-game guide is shown instead, true
        // otherwise. Order matters: beat counts and start time are reset, the arena overlay is
        // updated and the joysticks are shown before reset spawns the player.
        Singleton<ConditionManager>.Instance.clearBeatNum();
        enterGameTime = Time.time;
        updateByArena();
        if (moveJoy)
        {
            moveJoy.SetActive(true);
        }
        if (arrowJoy)
        {
            arrowJoy.SetActive(true);
        }
        
        Singleton<UmengDataManager>.Instance.startNewGame();
        Singleton<SkillManager>.Instance.isFirstChoose = true;
        reset();
        // On a first game the guide takes over. GuideManager.overGuide clears the first-game flag
        // and then calls playAgain again when offline.
        if (Singleton<UserDataManager>.Instance.getIsFirstGame())
        {
            Singleton<GuideManager>.Instance.beginGuide();
            return false;
        }
        GameUI.SetActive(true);
        setIsInGame(true);

        // Foods are created locally when offline, or online when server food updates are turned
        // off.
        if (!OnNet || !isUpdateNetFood)
        {
            Singleton<FoodsManager>.Instance.initFoods();
        }
        return true;
    }
	

	/// <summary>
	/// 排序规则
	/// </summary>
	/// <param name="x"></param>
	/// <param name="y"></param>
	/// <returns></returns>
	public static int CompareScoreData(ScoreData x, ScoreData y)
	{
		// Sorts in descending order because y is compared to x, so a score of 80 comes before 50.
		// A null x sorts after a non-null y.
		if (x == null)
		{
			if (y == null)
			{
				return 0;
			}
			else
			{
				return 1;
			}
		}
		return y.score.CompareTo(x.score);
	}

    /// <summary>
    /// Applies the same descending rule as CompareScoreData, for the ScoreClass entries built by
    /// updateScoresOffline.
    /// </summary>
    public static int CompareScoreClass(ScoreClass x, ScoreClass y)
    {
        if (x == null)
        {
            if (y == null)
            {
                return 0;
            }
            else
            {
                return 1;
            }
        }
        return y.score.CompareTo(x.score);
    }

    /// <summary>
    /// Highest server rank at which the local player's entry also appears in the top rows.
    /// updateScoresOnline reads it through this.rankCount.
    /// </summary>
    int rankCount = 5;

    /// <summary>
    /// Builds the offline leaderboard from each AI's SkillController.totalCount plus the local
    /// player's, sorted from highest to lowest. It returns early when there is no player or during
    /// the first game.
    /// </summary>
    public void updateScoresOffline(object data)
    {
        if (!player)
        {
            return;
        }
        if (Singleton<UserDataManager>.Instance.getIsFirstGame())
        {
            return;
        }
        // ScoreClass keeps the GameObject so the player's entry can still be found by reference
        // after sorting.
        List<ScoreClass> scoreList = new List<ScoreClass>();
        ScoreData myScore = new ScoreData();
        int k = Singleton<AIManager>.Instance.m_AIList.Count;
        for (int i = 0; i < k; i++)
        {
            GameObject ai = Singleton<AIManager>.Instance.m_AIList[i];
            ScoreClass score = new ScoreClass();
            score.obj = ai;
            score.name = ai.transform.name;
            score.score = ai.transform.GetComponent<SkillController>().totalCount;
            scoreList.Add(score);
        }

        ScoreClass playerScore = new ScoreClass();
        playerScore.obj = player;
        playerScore.name = player.transform.name;
        playerScore.score = m_skillController.totalCount;
        scoreList.Add(playerScore);

        scoreList.Sort(new Comparison<ScoreClass>(GameValues.CompareScoreClass));

        // Rank is the player's 1-based position after sorting, so third place gives rank 3.
        for (int i = 0; i < scoreList.Count; i++)
        {
            if (scoreList[i].obj == player)
            {
                myScore.rank = i + 1;
                myScore.name = scoreList[i].name;
                myScore.score = scoreList[i].score;
                break;
            }
        }

        // Fills at most five top rows and highlights the player's row if it is among them.
        int rankCount = 0;
        for (int i = 0; i < scoreList.Count; i++)
        {
            ScoreClass entity = scoreList[i];
            if (rankCount >= 5)
            {
                break;
            }
            string name = entity.name;
            string rankstr = "#" + (rankCount + 1);
            string scorestr = entity.score.ToString();
            m_rankList[rankCount].gameObject.SetActive(true);
            m_rankList[rankCount].text = rankstr;
            m_rankList[rankCount].transform.Find("Label1").GetComponent<UILabel>().text = name;
            m_rankList[rankCount].transform.Find("Label2").GetComponent<UILabel>().text = scorestr;
            if (entity.obj == player)
            {
                m_rankList[rankCount].color = myColor;
                m_rankList[rankCount].transform.Find("Label1").GetComponent<UILabel>().color = myColor;
                m_rankList[rankCount].transform.Find("Label2").GetComponent<UILabel>().color = myColor;
            }
            else
            {
                m_rankList[rankCount].color = otherColor;
                m_rankList[rankCount].transform.Find("Label1").GetComponent<UILabel>().color = otherColor;
                m_rankList[rankCount].transform.Find("Label2").GetComponent<UILabel>().color = otherColor;
            }
            rankCount++;
        }

        // Row 5 always shows the local player's own rank, even when the player is already in the
        // top five.
        rankCount = 5;
        m_rankList[rankCount].gameObject.SetActive(true);
        m_rankList[rankCount].text = "#" + myScore.rank;
        m_rankList[rankCount].transform.Find("Label1").GetComponent<UILabel>().text = myScore.name;
        m_rankList[rankCount].transform.Find("Label2").GetComponent<UILabel>().text = myScore.score.ToString();
        m_rankList[rankCount].color = myColor;
        m_rankList[rankCount].transform.Find("Label1").GetComponent<UILabel>().color = myColor;
        m_rankList[rankCount].transform.Find("Label2").GetComponent<UILabel>().color = myColor;

    }
	
	/// <summary>
	/// Fills the leaderboard from server JSON rows that carry eid or id, rank, a URL-encoded nick
	/// and score. It returns early when there is no player or during the first game.
	/// </summary>
	public void updateScoresOnline(LitJson.JsonData data)
	{
        if (!player)
        {
            return;
        }
        if (Singleton<UserDataManager>.Instance.getIsFirstGame())
        {
            return;
        }
        List<ScoreData> scoreList = new List<ScoreData>();
        ScoreData myScore = new ScoreData();
        int k = data.Count;
        for (int i = 0; i < k; i++)
        {
            ScoreData entity = new ScoreData();
            // A row carries either a long eid, parsed from its text, or an int id.
            if (((IDictionary)data[i]).Contains("eid"))
            {
				entity.eid = long.Parse(data[i]["eid"].ToString());
            }
            else
            {
                entity.eid = (int)data[i]["id"];
            }
			

			entity.rank = (int)data[i]["rank"];
			entity.name = System.Web.HttpUtility.UrlDecode((string)data[i]["nick"]);
			entity.score = (int)data[i]["score"];
			// The row matching the local entityId sets myScore. TempNetData.score is only ever
			// raised, and only while the player is alive.
			if (entity.eid == Singleton<TempNetData>.Instance.entityId)
			{
				myScore.rank = entity.rank;
				myScore.name = entity.name;
				myScore.score = entity.score;

                if (Singleton<TempNetData>.Instance.score < myScore.score)
                {
                    if (player && m_playerEvent && !m_playerEvent.getIsDead())
                    {
                        Singleton<TempNetData>.Instance.score = myScore.score;
                    }
                }
				
				// The player's own row joins the top list only when its rank is within rankCount
				// (5). Otherwise the player appears only in row 5.
				if (entity.rank > this.rankCount)
				{
					continue;
				}
				scoreList.Add(entity);
			}
			else
			{
				scoreList.Add(entity);
			}
        }

		int rankCount = 0;
        // Hides the five top rows first, so stale entries from a longer earlier list disappear.
        for (int i = 0; i < 5;i++ )
        {
            m_rankList[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < scoreList.Count; i++)
        {
            ScoreData entity = scoreList[i];
			if (rankCount >= m_rankList.Count)
			{
				break;
			}
            string name = entity.name;
			// The rank text uses the server's rank, whereas the offline version numbers the rows
			// itself.
			string rankstr = "#" + entity.rank;
            string scorestr = entity.score.ToString();
			m_rankList[rankCount].gameObject.SetActive(true);
			m_rankList[rankCount].text = rankstr;
			m_rankList[rankCount].transform.Find("Label1").GetComponent<UILabel>().text = name;
			m_rankList[rankCount].transform.Find("Label2").GetComponent<UILabel>().text = scorestr;
			if (entity.eid == Singleton<TempNetData>.Instance.entityId)
			{
				m_rankList[rankCount].color = myColor;
				m_rankList[rankCount].transform.Find("Label1").GetComponent<UILabel>().color = myColor;
				m_rankList[rankCount].transform.Find("Label2").GetComponent<UILabel>().color = myColor;
			}
			else
			{
                m_rankList[rankCount].color = otherColor;
                m_rankList[rankCount].transform.Find("Label1").GetComponent<UILabel>().color = otherColor;
                m_rankList[rankCount].transform.Find("Label2").GetComponent<UILabel>().color = otherColor;
			}
			rankCount++;
        }

		// Row 5 is then set to the player's own entry. If no row matched entityId, myScore keeps
		// the values from new ScoreData().
		rankCount = 5;
		m_rankList[rankCount].gameObject.SetActive(true);
		m_rankList[rankCount].text = "#" + myScore.rank;
		m_rankList[rankCount].transform.Find("Label1").GetComponent<UILabel>().text = myScore.name;
		m_rankList[rankCount].transform.Find("Label2").GetComponent<UILabel>().text = myScore.score.ToString();
		m_rankList[rankCount].color = myColor;
		m_rankList[rankCount].transform.Find("Label1").GetComponent<UILabel>().color = myColor;
		m_rankList[rankCount].transform.Find("Label2").GetComponent<UILabel>().color = myColor;
	}
	

    /// <summary>
    /// 获取随机名字
    /// </summary>
    /// <returns></returns>
    public string getRandomName()
    {
        // Refills the pool when it drops below 10 names, so names repeat only after most of the
        // list has been drawn.
        if (m_currentNameList.Count < 10)
        {
            m_currentNameList.Clear();
            for (int i = 0; i < m_nameList.Count; i++)
            {
                m_currentNameList.Add(m_nameList[i]);
            }
        }
        // Random.Range with int bounds excludes the upper bound, giving an index from 0 to
        // Count-1.
        int random = UnityEngine.Random.Range(0,m_currentNameList.Count) % m_currentNameList.Count;
        string name = m_currentNameList[random];
        // Remove drops only the first matching entry, so a name listed twice can be drawn twice
        // before a refill.
        m_currentNameList.Remove(name);
        return name;
    }

    public void setIsInGame(bool _isInGame)
    {
        Singleton<TempNetData>.Instance.isInGame = _isInGame;
    }

    /// <summary>
    /// Exp and HP return this class's own prefabs. Every other skill type is looked up in
    /// ResourcesManager.
    /// </summary>
    public UnityEngine.Object getObjByType(ESkillType type)
    {
		if (type == ESkillType.Exp)
		{
			return ExpObj;
		}
		if (type == ESkillType.HP)
		{
			return HPObj;
		}
        return Singleton<ResourcesManager>.Instance.getObject(type);
    }
    /// <summary>
    /// 清楚场景
    /// </summary>
    public void clear()
    {
        // Tears down the whole scene: player, babies, AI, foods and enemies. It also destroys the
        // arrow and baby children, clears skill and pool state, cancels the BattleNet ranking list
        // and clears TempNetData.
        if (player)
        {
            GameObject.Destroy(player);
        }
        Singleton<BabyManager>.Instance.clear();
        Singleton<AIManager>.Instance.clear();
        Singleton<FoodsManager>.Instance.reset();
        Singleton<EnemyManager>.Instance.Clear();
        ArrowObjects.transform.DestroyChildren();
        BabyObjects.transform.DestroyChildren();
        Singleton<SkillManager>.Instance.clear();
        Singleton<PoolManager>.Instance.clear();
        Singleton<BattleNet>.Instance.cancleRankingList();
        Singleton<TempNetData>.Instance.clear();
    }

    /// <summary>
    /// 根据竞技场事件更改
    /// </summary>
	void updateByArena()
	{
		// Dark arenas show the screenshadow1 overlay, and every other arena type hides it.
		if (Singleton<AgeManager>.Instance.arenaType == EArenaType.eDark) {
			screenshadow1.gameObject.SetActive(true);
		} else {
			screenshadow1.gameObject.SetActive(false);
		}
	}
}
