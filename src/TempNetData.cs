using LitJson;

/// <summary>
/// Session state shared by the network code: who we are, the match's server data and what the
/// client has gathered for the next up message.
/// </summary>
public class TempNetData : Singleton<TempNetData>
{
	public GameState gameState = GameState.E_Game_In_Start;
	public CloseType closeType = CloseType.E_Type_None;
	public string nickName = "";
	public int userId;
	public long flow;
	public bool isInGame;

	//match
	public int roomId;
	public long entityId;
	public JsonData pairJsonData;
	public HerosList herosList;
	public SocketHeroData myHero;
	public NetData netData;
	public long enterRoomTime;
	public string serverArgs;
	public bool isInitFood;
	public bool isSendCheckProcess;
	public int score;
	public int fightNum;
	public int topFightNum;
	public int fightStartNum = -1;
	public int topFightStartNum = -1;

	//gathered for the up message
	public float moveX;
	public float moveY;
	public long skillTime;
	public int learnSkillId;
	public float myHurt;
	public float enemyHurt;
	public long enemyId;
	public int eatObjId;
	public int eatObjType;
	public float eatObjX;
	public float eatObjY;

	//test timing
	public long receiveTime;
	public long jsonTime;
	public bool isCanSendTime;

	private long serverTimeBase;
	private long serverTimeLocal;
	/// <summary>
	/// The server clock in ms: the last time the server gave, moved on by the local clock since.
	/// </summary>
	public long serverTime
	{
		get { return serverTimeBase + NetUtil.GetTimeStamp() - serverTimeLocal; }
		set { serverTimeBase = value; serverTimeLocal = NetUtil.GetTimeStamp(); }
	}

	/// <summary>
	/// Resets the per-match state. fightNum and topFightNum keep the last match's counts, which
	/// the game-over panel reads after this runs.
	/// </summary>
	public void clear()
	{
		roomId = 0;
		entityId = 0;
		pairJsonData = null;
		herosList = null;
		myHero = null;
		netData = null;
		enterRoomTime = 0;
		serverArgs = null;
		isInitFood = false;
		isSendCheckProcess = false;
		score = 0;
		fightStartNum = -1;
		topFightStartNum = -1;
		moveX = 0;
		moveY = 0;
		skillTime = 0;
		learnSkillId = 0;
		myHurt = 0;
		enemyHurt = 0;
		enemyId = 0;
		eatObjId = 0;
		eatObjType = 0;
		eatObjX = 0;
		eatObjY = 0;
	}
}
