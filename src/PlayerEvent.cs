/*
 * Drives one character in a top-down arena: joystick movement for the local player, animation
 * choice, knockback, wall jumps and the death sequence, plus the orbiting shields and shurikens,
 * pets and stealth fades. check() must run before Start, because Start plays an animation through
 * char01, which only check() assigns. initBody must also have run, because createRunBubble uses
 * m_bodyctrl. The flags isDead, isJump, isHitted, isMoving and isArrowMoving are shared by the
 * input handlers, coroutines and FixedUpdate, and each of them gates the others. On death,
 * playFellGround invokes dead after 0.5 s, dead fades the model, and onDeadFinish records scores
 * and opens the game-over UI.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;


/// <summary>
/// Role of a character. ePlayer marks the locally controlled one that subscribes to the joysticks
/// and drives joystick speed, and eEnemy skips skin setup in Start.
/// </summary>
public enum EPlayerType
{
	ePlayer,
	eNone,
	eMe,
	eEnemy,
	eAI,
}


public class PlayerEvent : MonoBehaviour {
	/// <summary>
	/// Fixed height that every grounded position is reset to. Joystick movement, clamping, nails
	/// and pets all place objects at this y.
	/// </summary>
	public const float playerY = 1f;

	public EPlayerType playerType = EPlayerType.ePlayer;

	private string _playerAniName = string.Empty;

	private Transform pp;
	private Animation char01;

	//动画播放
	private string oldAni = "stand1";

    //hp初始高度
    private float HPStartY;
    private float nameStartY;

	//转动
	public Transform rotateDun;
	public Transform rotateSh;

	/// <summary>
	/// Unscaled collider sizes; setPlayerScale multiplies them by the current scale so the
	/// colliders follow the model size.
	/// </summary>
	private Vector3 boxSize = new Vector3(0.8f, 1f, 0.8f);
	private Vector3 box1Size = new Vector3(0.8f, 1f, 0.8f);

	public HPController m_hpController;
	public ArrowEvent m_arrowEvent;
	public SkillController m_skillController;
	public BodyController m_bodyctrl;

	public int skinId = 1;
	public GameObject staticdun;
	private bool staticdunshow = true;
    /// <summary>
    /// Refreshed from the hierarchy on each show/arrowshow call, so renderers added after check()
    /// are still faded.
    /// </summary>
    private SpriteRenderer[] renderDic;
	private GameObject moveJoy;
	private GameObject arrowJoy;
    //穿墙
    private bool throughWall = false;
	public bool isJump = false;
	private EJoyType joyType = EJoyType.eNone;

	public Vector3 hittedAngle = Vector3.zero;

	private int exp;
	private float hp;

	//基本速度
	public float moveSpeed = 5f;
	public float moveSpeedBase = 5f;

	public float SpeedInit;
    public float SpeedInit2;

    public float speedScale = 1f;
    public float playerCurrentScale = 1f;
    
    public bool isMoving = false;
    public bool isArrowMoving = false;
	public float lastMoveAngle = 90;

	private List<ESkillType> m_skillList = new List<ESkillType>();
	private List<GameObject> m_shield = new List<GameObject>();
	private List<GameObject> m_shuriken = new List<GameObject>();

	/// <summary>
	/// Unit direction of the last stick input, kept after release so the skate glide in FixedUpdate
	/// can continue along it.
	/// </summary>
	private float lastX = 0f;
	private float lastY = 0f;

	private bool canPlayRunSound = true;

	private int skateIndex = 0;
	private float skateX;
	private float skateY;

	//被击中的方向
	private Vector3 lastHittedAngle = Vector3.zero;

    public float playerScaleInit;
    public float ppScaleInit = 1f;


    public bool isDead = false;

	private int shieldCount = 0;
	private int ShurikenCount = 0;

    //回血倍数
    public float replyHP = 1f;
    //回经验倍数
    public float replyExp = 1f;
    //防御倍数
    public float defenceRatio = 1f;
    //击飞倍数
    public float repel = 1f;
    //子弹大小
    public float arrowScale = 1f;
    public float hitted = 1f;

	//持续时间
	private long shieldStartTime = 0;
	private long shurikenStartTime = 0;

	//子弹资源路径
	public string arrowPath = "prefab/arrow/arrow";
	public static string arrowDefaultPath = "prefab/arrow/arrow";

	public static float defenceInit;
	public static float HitInterInit = 0.5f;
	public static float hitSpeedInit = 30f;
	//基本距离
	public static float distanceInit = 6f;
	//攻击
	public static float hitInit = 25f;
	public static float hittedInit = 1f;

	//被击中间隔
	private float hittedInterval = 0.3f;
	//hit
	private bool isHitted = false;
	//observe model
	public float baseHit;
	public float baseDistance;
	public float baseDefence;
	public float baseHitInter;
	public float baseHitSpeed;

	public float hit;
	//距离
	public float distance;
	public float defence;
	public float hitInter;
	public float hitSpeed;
	//穿墙
	public bool arrowThroughWall = false;
	//反弹次数
	public int reboundCount = 0;
	//藏身
	public bool staticMiss = false;
	//暴击
	public float critRate = 0f;
	//吸食
	public float vampireRatio = 0f;
	//反弹伤害比例
	public float reboundHitRatio = 0f;
	//升级血量上限
	public bool leveluphpmax = false;
    //子弹开始类型
	public ESkillType arrowType;
	public float radialTime; //旋风命中间隔
	public ESkillType arrowImageType;
    public bool nail;
    /// <summary>
    /// Position where the last nail check fired; a new nail is considered once the character is
    /// more than 0.7 units away from it.
    /// </summary>
    private Vector3 nailCurrentPosition;
    private float hittedTime;

    /// <summary>
    /// True while the move stick is released; checkAnimation combines it with the aim stick's own
    /// flag to choose an animation.
    /// </summary>
    private bool isTouchEnd = true;
    private GameObject wudiObj;
    /// <summary>
    /// OnEnable runs before Start on first activation, so this flag keeps that first OnEnable from
    /// subscribing the joystick handlers a second time.
    /// </summary>
    private bool started = false;

	private float joyX;
	private float joyY;
    //宝宝系列
    private List<Transform> m_babyList = new List<Transform>();

    /// <summary>
    /// Subscribes the joystick handlers, shows the idle pose and attaches the run smoke effect. For
    /// every non-enemy type it then applies the skin's HP and starting skill.
    /// </summary>
    void Start()
    {
        if (playerType == EPlayerType.ePlayer)
        {
            // Only the local player listens to the joysticks. The handlers are removed in
            // OnDisable and OnDestroy, and OnEnable adds them back.
            EasyJoystick.On_JoystickMoveStart += On_JoystickMoveStart;
            EasyJoystick.On_JoystickMove += On_JoystickMove;
            EasyJoystick.On_JoystickMoveEnd += On_JoystickMoveEnd;
        }
        started = true;

        play3DAnimation("stand1");

        createRunBubble();

        if (playerType != EPlayerType.eEnemy)
        {
            initSkinData();
        }
    }

    /// <summary>
    /// Returns early if skills were already learned, so skin data is applied once. Otherwise it
    /// finds the config entry matching skinId and sets max HP to item.hp*25, for example 4 gives
    /// 100. int.Parse requires skillIds to hold exactly one integer; any other text throws.
    /// </summary>
    private void initSkinData() {
		if (m_skillController.m_learnSkillList.Count > 0) {
			return;
		}

		List<SkinItemConfig> sklist = Singleton<ConditionManager>.Instance.getSkinConfigItem ();
		foreach (SkinItemConfig item in sklist) {
			if (skinId == item.id) {
				float hp = item.hp*25;
				m_hpController.setMaxHP (hp);
				if (item.skillIds != string.Empty) {
					int skillId = int.Parse (item.skillIds);
					m_skillController.initSkillNumber += 1;
					m_skillController.switchSkillType (skillId);
				}

				break;
			}
		}
	}

	/// <summary>
	/// Caches the joysticks, child transforms and sibling components, and records the starting
	/// heights of HP and name for later scaling. It then resets every combat stat, both current and
	/// base, to the static defaults.
	/// </summary>
	public void check(){
		moveJoy = Singleton<GameValues>.Instance.moveJoy;
		arrowJoy = Singleton<GameValues>.Instance.arrowJoy;
		
		HPStartY = transform.Find("HP").localPosition.y;
        nameStartY = transform.Find("name").localPosition.y;

        pp = transform.Find("pp");
		char01 = pp.GetComponentInChildren<Animation>();

		rotateDun = transform.Find("rotateDun");
		rotateSh = transform.Find("rotateSh");

		renderDic = gameObject.GetComponentsInChildren<SpriteRenderer>();

		m_hpController = GetComponent<HPController>();
		m_arrowEvent = GetComponent<ArrowEvent>();
		m_skillController = GetComponent<SkillController>();

        playerScaleInit = transform.localScale.x;




		// TYPE_END serves as the "no arrow type chosen" value until changeArrow sets a real type.
		arrowType = ESkillType.TYPE_END;
		arrowImageType = ESkillType.TYPE_END;

		//init model
		hit = hitInit;
		distance = distanceInit;
		defence = defenceInit;
		hitInter = HitInterInit;
		hitSpeed = hitSpeedInit;
		//base model
		baseHit = hitInit;
		baseDistance = distanceInit;
		baseDefence = defenceInit;
		baseHitInter = HitInterInit;
		baseHitSpeed = hitSpeedInit;


		isDead = false;
		// An offline local player gets a wudi effect for 3 seconds. getIsWudi reports true while
		// that object exists.
		if (!Singleton<GameValues> .Instance .OnNet&&playerType == EPlayerType.ePlayer) {
			createWudi ();
			Invoke("removeWudi",3f);
		}
	}
	public void initBody(){
		m_bodyctrl = transform.Find ("pp").GetComponent<BodyController> ();
	}

    /// <summary>
    /// Wall contact starts a jump only when through-wall is active, the collider is tagged Wall,
    /// and no jump or knockback is running.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (isDead)
            return;
        
        if (throughWall)
        {
            if (other.CompareTag("Wall"))
            {
                if (isJump)
                    return;
                
                if (isHitted)
                    return;
                
                isJump = true;
                
                float wallAngle = other.transform.localEulerAngles.z;
                
                // Normalises the wall's z angle into [0,180), so both orientations of a wall give
                // the same line. For example 330 becomes 690 % 180 = 150, and 20 stays 20.
                wallAngle += 360;
                wallAngle %= 180;
                
                StartCoroutine(jump(wallAngle));
			}
		}
	}

    /// <summary>
    /// Moves the character across a wall line in 16 steps of about 0.01 s, then restores the
    /// starting height and clears isJump so the next wall can trigger again.
    /// </summary>
    IEnumerator jump(float wallz)
	{
		float height = transform.localPosition.y;

		// Unit vector along the wall angle in the x/z plane; it is flipped below so the jump goes
		// to the side the stick points at.
		float x = Mathf.Cos(wallz*Mathf.PI/180);
		float y = -Mathf.Sin(wallz*Mathf.PI/180);

		float tan = Mathf.Tan((90f - wallz)*Mathf.PI/180);
		if(Mathf.Abs(wallz)<0.01f || Mathf.Abs(wallz - 180)<0.01f ){
			tan = 10000;
		}
		// joyY > tan*joyX means the stick points to one side of the line through the origin, and
		// that side reverses the jump direction.
		float result = tan*joyX;
		if(joyY > result){
			x = -x;
			y = -y;
		}

		if (m_bodyctrl.TrailMask)
		{
			m_bodyctrl.TrailMask.SetActive(true);
		}

		int fps = 16;
		for(int i=1; i <= fps; i++){
			yield return new WaitForSeconds(0.01f);
			// Step size follows a sine bump. i=8 gives sin(90°)+0.3 = 1.3, a step of 0.3*1.3*0.7 ≈
			// 0.27 units. i=16 gives sin(180°)+0.3, a step of about 0.06, so the motion eases out.
			float sin = Mathf.Sin(i/(fps/2f)*90f*Mathf.PI/180) + 0.3f;
			float del = 0.3f*sin;
			transform.Translate(new Vector3(x,0f,y)*del*0.7f);
		}
		
		// Translate works in local space and may change y, so the height recorded at the start is
		// put back.
		transform.localPosition = new Vector3(transform.localPosition.x,height,transform.localPosition.z);

		isJump = false;

		if (m_bodyctrl.TrailMask)
		{
			m_bodyctrl.TrailMask.SetActive(false);
		}

		yield return null;
	}

    private void removeWudi()
    {
        if (wudiObj)
        {
            Destroy(wudiObj);
		}
	}

	public void setName(string name){
		transform.name = name;
		transform.Find("name").GetComponent<TextMesh>().text = name;
	}

	/// <summary>
	/// Stores the same starting speed in both speed fields.
	/// </summary>
	public void setSpeed(float _speed)
	{
		SpeedInit = _speed;
        SpeedInit2 = _speed;
    }

	/// <summary>
	/// Applies a size multiplier to the model, colliders, arrows and overhead labels. The
	/// components are fetched lazily, so this can run before check(). HP and name heights scale
	/// from the values check() recorded.
	/// </summary>
	public void setPlayerScale(float scale)
    {
        if (m_skillController == null)
            m_skillController = GetComponent<SkillController>();
        if (pp == null)
            pp = transform.Find("pp");
        if (m_arrowEvent == null)
			m_arrowEvent = GetComponent<ArrowEvent>();

		// Each mushroom skill multiplies the requested scale by its value1. The result is capped
		// at 1.7, so 1.2 * 1.5 = 1.8 becomes 1.7.
		if(m_skillController.m_currentSkillList.ContainsKey((int)ESkillType.ArenaHeigh_MagicMushroom))
			scale *= m_skillController.m_currentSkillList[(int)ESkillType.ArenaHeigh_MagicMushroom].value1;
		if(m_skillController.m_currentSkillList.ContainsKey((int)ESkillType.ArenaHeigh_SmallMushroom))
			scale *= m_skillController.m_currentSkillList[(int)ESkillType.ArenaHeigh_SmallMushroom].value1;

		if(scale > 1.7f) scale = 1.7f;

		playerCurrentScale = scale;
        if (pp != null)
        {
            pp.localScale = Vector3.one * ppScaleInit * scale;
        }


        // setScaleRatio runs first because the label heights below read m_arrowEvent.scaleRatio.
        m_arrowEvent.setScaleRatio(scale);
        Transform hp = transform.Find("HP");
        if (hp != null)
        {
            hp.localPosition = new Vector3(hp.localPosition.x
                                           , HPStartY * m_arrowEvent.scaleRatio
                                           , hp.localPosition.z);
        }

        Transform _name = transform.Find("name");
        if (_name != null)
        {
            _name.localPosition = new Vector3(_name.localPosition.x
                                              , nameStartY*m_arrowEvent.scaleRatio
                                              , _name.localPosition.z);
        }

        GetComponent<BoxCollider>().size = boxSize * scale;
        transform.Find("box_blankground").GetComponent<BoxCollider>().size = box1Size * scale;
        transform.Find("box_obstacle").GetComponent<BoxCollider>().size = box1Size * scale;
        
        m_arrowEvent.updateArrow();
    }

    /// <summary>
    /// Each call makes the character 2% slower and pushes the new speed to the move joystick,
    /// whatever the player type.
    /// </summary>
    public void slowCurrentSpeed()
	{
		moveSpeed *= 0.98f;
		Singleton<GameValues> .Instance .moveJoy.GetComponent<EasyJoystick>().speed = Vector2.one * moveSpeed;
	}

	/// <summary>
	/// Rebuilds speed from the base as base * 0.98^(level-1), for example level 4 gives 5 * 0.98^3
	/// ≈ 4.71. Only the local player updates the joystick.
	/// </summary>
	public void updateSpeed(){
		moveSpeed = moveSpeedBase;
		int curLevel = m_skillController.level;
		for (int i = 1; i < curLevel; i++) {
			moveSpeed *= 0.98f;
		}
		if(playerType == EPlayerType.ePlayer){
			Singleton<GameValues> .Instance .moveJoy.GetComponent<EasyJoystick>().speed = Vector2.one * moveSpeed;
		}
	}

    /// <summary>
    /// Sets the maximum and the current HP to the same value; initHP takes them separately.
    /// </summary>
    public void setHP(float _hp)
    {
        hp = _hp;
        GetComponent<HPController>().MaxHP = hp;
        GetComponent<HPController>().setHP(hp);
    }

    public void initHP(float _hp, float _hpMax)
    {
        hp = _hp;
        GetComponent<HPController>().MaxHP = _hpMax;
        GetComponent<HPController>().setHP(hp);
    }

    /// <summary>
    /// Acts only on a real change of state. When the character stops with Special_StaticDefenceUp,
    /// attributes are rebuilt and hitted is multiplied by the skill's value1, and staticdun
    /// appears. Moving rebuilds attributes without the bonus and hides it.
    /// </summary>
    public void setIsMoving(bool _ismove)
	{
		if (isMoving == _ismove) {
			return;
		}

		if(!_ismove){
			if(m_skillController.m_currentSkillList.ContainsKey((int)ESkillType.Special_StaticDefenceUp))
			{
				m_skillController.updateBaseAttributes();
				hitted *= m_skillController.m_currentSkillList[(int)ESkillType.Special_StaticDefenceUp].value1;
				staticdunshow = true;
				staticdun.SetActive(true);
            }

            // show() compares the requested state with isMoving, so it must run before isMoving is
            // updated below; afterwards it would return without fading.
            show(false);
        }else{
			if(m_skillController.m_currentSkillList.ContainsKey((int)ESkillType.Special_StaticDefenceUp)){
				m_skillController.updateBaseAttributes();
				staticdunshow = false;
				staticdun.SetActive(false);
			}

			show(true);
        }


		isMoving = _ismove;



    }

	void OnEnable()
	{
		if (started && playerType == EPlayerType.ePlayer)
		{
			EasyJoystick.On_JoystickMoveStart += On_JoystickMoveStart;
			EasyJoystick.On_JoystickMove += On_JoystickMove;
			EasyJoystick.On_JoystickMoveEnd += On_JoystickMoveEnd;
		}
	}
	/// <summary>
	/// Removing the handlers here and again in OnDestroy is harmless, because removing a delegate
	/// that is not subscribed does nothing.
	/// </summary>
	void OnDisable()
	{	
		if(playerType == EPlayerType.ePlayer)
		{
			EasyJoystick.On_JoystickMoveStart -= On_JoystickMoveStart;
			EasyJoystick.On_JoystickMove -= On_JoystickMove;
			EasyJoystick.On_JoystickMoveEnd -= On_JoystickMoveEnd;
		}
	}
    void OnDestroy()
    {
        if (playerType == EPlayerType.ePlayer)
        {
            EasyJoystick.On_JoystickMoveStart -= On_JoystickMoveStart;
            EasyJoystick.On_JoystickMove -= On_JoystickMove;
            EasyJoystick.On_JoystickMoveEnd -= On_JoystickMoveEnd;
        }
    }
    //ontouchend
    void On_JoystickMoveEnd(MovingJoystick move)
	{
		if(move.joystickName == "MoveJoy"){
			isTouchEnd = true;
            if (isDead)
                return;

			checkAnimation();
			setIsMoving(false);
		}
	}

	//ontouch
	void On_JoystickMove(MovingJoystick move)
	{
		if(move.joystickName == "MoveJoy"){
			if (isDead)
				return;
			
			if(isJump) return;

			joyX = move.joystickAxis.x;
			joyY = move.joystickAxis.y;

			playRunSound ();

			transform.Translate(new Vector3(move.joystickAxis.x, 0, move.joystickAxis.y) * Time.deltaTime*moveSpeed);
			transform.localPosition = new Vector3(transform.localPosition.x, playerY, transform.localPosition.z);
			modifyPosition();

			setIsMoving(true);
			show(true);

			// The facing follows this frame's stick direction.
			lastMoveAngle = 360 - Utils.getAngle(joyX, joyY);

			//create nail
			if(!Singleton<GameValues> .Instance .OnNet){
				float offsetnailX = transform.localPosition.x - nailCurrentPosition.x;
				float offsetnailZ = transform.localPosition.z - nailCurrentPosition.z;
				
				float distance = Mathf.Sqrt(offsetnailX*offsetnailX + offsetnailZ*offsetnailZ);
				if(distance > 0.7f){
					nailCurrentPosition = transform.localPosition;
					if(nail){
						if (Singleton<GameValues> .Instance .OnNet&&Singleton<GameValues> .Instance.isUpdateNetNail) {
							Singleton<ArrowManager> .Instance .uploadJson(nailCurrentPosition.x , nailCurrentPosition.z , hit , ESkillType.Special_Nail);
						}else{
							createNail();
						}
					}
				}
			}
			
			// Normalises the stick vector for the skate glide, for example (0.6, 0.3) becomes
			// about (0.894, 0.447).
			lastX = joyX / Mathf.Sqrt(joyX*joyX + joyY*joyY);
			lastY = joyY / Mathf.Sqrt(joyX*joyX + joyY*joyY);


			babyMove();
		}
	}
	//ondown
	void On_JoystickMoveStart(MovingJoystick move)
	{
		if(move.joystickName == "MoveJoy"){
			isTouchEnd = false;
            if (isDead)
                return;

			checkAnimation();
		}
	}

	/// <summary>
	/// Random.Range with ints excludes the upper bound, so the clip is run1 to run4.
	/// canPlayRunSound stays false until playRunSoundOver fires.
	/// </summary>
	public void playRunSound(){
		
		if(canPlayRunSound == true)
		{
			canPlayRunSound = false;
			int soundIndex = UnityEngine.Random.Range(1,5);
			
			float delay = 1f;
			if(playerType != EPlayerType.ePlayer)
			{
				delay = 0.3f;
			}

			Singleton<AudioManager>.Instance.playSound("run"+soundIndex.ToString(),transform,0.5f);
            
            // Run sounds are rate-limited to one per second for the local player, one per 0.3 s
            // for the others.
            Invoke("playRunSoundOver", delay);
        }
    }
    private void playRunSoundOver()
    {
        canPlayRunSound = true;
    }

    //check joystick
    public void checkAnimation()
	{
		if (!isTouchEnd && m_arrowEvent.istouchEnd)
		{
			joyType = EJoyType.eOnlyMove;
		}
		else if (isTouchEnd && !m_arrowEvent.istouchEnd)
		{
			joyType = EJoyType.eOnlyRotate;
		}
		else if (isTouchEnd && m_arrowEvent.istouchEnd)
		{
			joyType = EJoyType.eNone;
		}
		else if (!isTouchEnd && !m_arrowEvent.istouchEnd)
		{
			joyType = EJoyType.eMoveRotate;
		}

		switch (joyType)
		{
			case EJoyType.eNone:
				
				play3DAnimation("stand1");
				break;
			case EJoyType.eOnlyMove:
				play3DAnimation("run1");
				break;
			case EJoyType.eOnlyRotate:
                int rotateAttackType = m_arrowEvent.getAttackType();
                if(rotateAttackType == 1){
					play3DAnimation("stand2");
				} else if(rotateAttackType == 2){
					play3DAnimation("stand3");
				}
				break;
			case EJoyType.eMoveRotate:
                int moveAttackType = m_arrowEvent.getAttackType();
				if (moveAttackType == 1)
				{
						play3DAnimation("run2");
				}
				else if (moveAttackType == 2)
				{
						play3DAnimation("run3");
				}
				break;
		}
	}

	//play 3d animation
	public void play3DAnimation(string ani)
	{
		//死亡
		if (ani != "dead" && isDead == true)
		{
			return;
		}
		
		if (ani == "hit" || ani == "attack")
		{
			char01.Play(ani);
		    StartCoroutine("playOldAnimationAfter", ani);
		}
		else if (ani == "attack2")
		{
			char01.Play(ani);
		    StartCoroutine("playOldAnimationAfterAttack", ani);
		}
		else
		{
			char01.Play(ani);

			oldAni = ani;
		}
	}

    public Animation getChar01()
    {
        return char01;
    }

    /// <summary>
    /// Waits for the clip's full length, then re-chooses the animation from the current stick
    /// states unless the character died meanwhile.
    /// </summary>
    IEnumerator playOldAnimationAfter(string _ani)
	{
		
			float aniTime = char01.GetClip(_ani).length;
			yield return new WaitForSeconds(aniTime);
			
			if (isDead==false)
			{
				checkAnimation();
			}
	}

    /// <summary>
    /// Same as above, but it first tells ArrowEvent that the attack animation finished.
    /// </summary>
    IEnumerator playOldAnimationAfterAttack(string _ani)
	{
		float aniTime = char01.GetClip(_ani).length;
		yield return new WaitForSeconds(aniTime);
		
		if (isDead == false)
		{
			m_arrowEvent.attackAnimationOver();

			checkAnimation();
		}
	}

	//modify position
    void modifyPosition()
    {
        float value = Singleton<MapRandomer>.Instance.mapSize / 2 - 0.5f * pp.transform.localScale.x / 2;
        if (transform.localPosition.x < -value)
            transform.localPosition = new Vector3(-value, playerY, transform.localPosition.z);
        else if (transform.localPosition.x > value)
            transform.localPosition = new Vector3(value, playerY, transform.localPosition.z);

        if (transform.localPosition.z < -value)
            transform.localPosition = new Vector3(transform.localPosition.x, playerY, -value);
        else if (transform.localPosition.z > value)
            transform.localPosition = new Vector3(transform.localPosition.x, playerY, value);
    }

    /// <summary>
    /// Same distance-based nail drop as the joystick handler, for callers that move the character
    /// by other means.
    /// </summary>
    public void updateNailAndBubble()
	{
		float offsetnailX = transform.localPosition.x - nailCurrentPosition.x;
		float offsetnailZ = transform.localPosition.z - nailCurrentPosition.z;
		
		float distance = Mathf.Sqrt(offsetnailX*offsetnailX + offsetnailZ*offsetnailZ);
		if(distance > 0.7f){
			nailCurrentPosition = transform.localPosition;
			if(nail){
				if (Singleton<GameValues> .Instance .OnNet&&Singleton<GameValues> .Instance.isUpdateNetNail) {
					Singleton<ArrowManager> .Instance .uploadJson(nailCurrentPosition.x , nailCurrentPosition.z , hit , ESkillType.Special_Nail);
				}else{
					createNail();
				}
			}
		}
	}
	//run bubble
	public void createRunBubble(){
		GameObject run = Instantiate(Resources.Load("Effect/smoke"), Vector3.zero,Quaternion.identity) as GameObject;
		run.transform.parent = m_bodyctrl.EffectMask.transform;
		run.transform.localPosition = new Vector3 (0f, 0f, 0f);
		run.transform.localRotation = Quaternion.Euler (new Vector3(0,0,0));
		run.transform.localScale = Vector3.one;
	}
	//create nail
	public void createNail()
	{
		GameObject arrow = Singleton<PoolManager>.Instance.getObjectByType(ESkillType.Change_Radial);

		if (!arrow)
		{
			arrow = Instantiate(Resources.Load("prefab/arrow/arrow_dingzi")) as GameObject;
		}

		arrow.transform.parent = Singleton<GameValues>.Instance.ArrowObjects.transform;
		arrow.transform.localScale = Vector3.one*2f;
		arrow.transform.localPosition = new Vector3(transform.localPosition.x + UnityEngine.Random.Range(-0.2f,0.2f),
			playerY, transform.localPosition.z + (-0.5f) + UnityEngine.Random.Range(-0.2f,0.2f));
		arrow.transform.localRotation = Quaternion.Euler (new Vector3(0,0,0));

        #region 修改 arrow 显示		

		Transform arrow_img = arrow.transform.Find ("arrow");
		if (arrow_img) {
			arrow_img.localPosition = new Vector3 (0, -0.23f, 0);
			arrow_img.localRotation = Quaternion.Euler (90, 0, 0);
		}

		#endregion

		arrow.transform.name = "    nail";

		RadialDestroy destroySc = arrow.GetComponent<RadialDestroy>();
		if (destroySc)
		{
			Destroy(destroySc);
		}

		destroySc = arrow.AddComponent<RadialDestroy>();
		if (Singleton<SkillManager>.Instance.m_SkillList.ContainsKey ((int)ESkillType.Special_Nail)) {
			destroySc.destroyTime = Singleton<SkillManager>.Instance.m_SkillList [(int)ESkillType.Special_Nail].value1;
		}else{
			destroySc.destroyTime = 3.5f;
		}
		destroySc.type = ESkillType.Change_Radial;

		BoxCollider box = arrow.transform.GetComponent<BoxCollider>();
		if (box)
		{
			box.enabled = true;
			box.size = new Vector3(0.15f,1f,0.15f);
		}

		ArrowController arrowController = arrow.GetComponent<ArrowController>();
		arrowController.setPlayer(transform,true);
		arrowController.setArrowType(ESkillType.Change_Radial);
		arrowController.setTrajectory(ESkillType.TYPE_END);
		arrowController.setState(EArrowControl.Stand);

        // Damage comes from Special_Nail's value2; this indexer requires that key to exist in the
        // skill list.
        arrowController.hit = Singleton<SkillManager>.Instance.m_SkillList[(int)ESkillType.Special_Nail].value2;
    }

	public bool getIsWudi()
	{
		return wudiObj != null;
    }

    /// <summary>
    /// Without herosList the effect is always removed. Otherwise the effect exists only while the
    /// server time is less than 5 * 1000 past eTime. For example eTime 10000 with server time 14000
    /// keeps it, and 15000 removes it.
    /// </summary>
    public void updateWudi(long eTime)
    {
		if (Singleton<TempNetData> .Instance .herosList == null) {
			if(wudiObj){
				Destroy (wudiObj);
			}
			return;
		}
        long curTime = Singleton<TempNetData>.Instance.serverTime;
        if (curTime - eTime < 5 * 1000)
        {
            if (!wudiObj)
            {
                createWudi();
            }
        }
        else if (wudiObj)
        {
            Destroy(wudiObj);
        }
    }

    /// <summary>
    /// Resolves m_bodyctrl if needed, then parents the effect under EffectMask and records it in
    /// wudiObj.
    /// </summary>
    private void createWudi()
    {
		if (!m_bodyctrl) {
			initBody ();
		}
        GameObject run = Instantiate(Resources.Load("Effect/wudi"), Vector3.zero, Quaternion.identity) as GameObject;
		run.transform.parent = m_bodyctrl.EffectMask.transform;
		run.transform.localPosition = new Vector3 (0f, 0f, 0f);
        run.transform.localRotation = Quaternion.Euler(0, 0, 0);
        run.transform.localScale = Vector3.one * 1f;
        wudiObj = run;
    }

    //change animation depend on the player move direction
    public void changePlayerState(EDirectionState state)
	{

		string changeAni = string.Empty;
		switch (state)
		{
			case EDirectionState.Up:
				changeAni = "player_up";
				break;
			case EDirectionState.Down:
				changeAni = "player_down";
				break;
			case EDirectionState.Left:
				changeAni = "player_left";
				break;
			case EDirectionState.Right:
				changeAni = "player_right";
				break;
		}

		if (!isMoving)
		{
			changeAni += "stand";
		}

		changeAni += skinId.ToString();

		if (_playerAniName!=changeAni)
		{
			_playerAniName = changeAni;
		}
		//baby
		babyAnimate (state);
	}

	/// <summary>
	/// Runs once, because isDead is set immediately. isDead is set before play3DAnimation("dead")
	/// so only the death clip can play. For the local player it also removes the joysticks and
	/// disables them. Collider, shadow, HP bar and orbiting rings are hidden.
	/// </summary>
	public void playFellGround()
	{
		if (isDead)
		{
			return;
		}
		
		isDead = true;

		pp.localRotation = Quaternion.Euler(0,hittedAngle.y+90,0);
		
		play3DAnimation("dead");

		if (playerType == EPlayerType.ePlayer)
        {
            if(Singleton<GameValues>.Instance.joyparent)
                Destroy(Singleton<GameValues>.Instance.joyparent);

            if (moveJoy)
            {
                moveJoy.GetComponent<EasyJoystick>().enabled = false;
            }
            if (arrowJoy)
            {
                arrowJoy.GetComponent<EasyJoystick>().enabled = false;
            }
        }

		(GetComponent<BoxCollider>()).enabled = false;
		transform.Find ("yinying").gameObject.SetActive (false);

		transform.Find("HP").gameObject.SetActive(false);

		if (rotateDun)
		{
			rotateDun.gameObject.SetActive(false);
		}
		if (rotateSh)
		{
			rotateSh.gameObject.SetActive(false);
		}

		float rand = UnityEngine.Random.Range(0f,1f);

		string ani = "fellground_left";
		if (rand < 0.5f)
		{
			ani = "fellground_right";
		}

		Invoke("dead",0.5f);
        // Random.Range(1,7) picks dead1 to dead6; the fellground sound follows after 0.05 s.
        int soundIndex = UnityEngine.Random.Range(1,7);
        Singleton<AudioManager>.Instance.playSound("dead" + soundIndex.ToString(),transform,0.5f);

        Invoke("playDeadSound", 0.05f);

		for (int i = 0; i < m_babyList.Count; i++) {
			Destroy (m_babyList[i].gameObject);
		}
		m_babyList.Clear ();

		// The body slides along the last recorded hit angle; sin/cos of the y angle give the x and
		// z components.
		float speedX = Mathf.Sin(lastHittedAngle.y*Mathf.PI/180);
		float speedZ = Mathf.Cos(lastHittedAngle.y*Mathf.PI/180);

		StartCoroutine (deadMove (new Vector3(speedX,0f,speedZ) * 0.05f));
    }

	/// <summary>
	/// Slides in 36 steps with factor 1 - sin(i*10/4 degrees). i*10/4 uses integer division, so i=3
	/// gives 7 degrees, and i=35 gives 87 degrees, about 0.001. The first 10 steps are doubled, so
	/// the slide starts fast and tapers off.
	/// </summary>
	IEnumerator deadMove(Vector3 pos)
	{
		for (int i = 0; i < 36; i++) {
			Vector3 stepPos = pos*(1 - (Mathf.Sin(i*10/4*Mathf.PI/180)));
			if (i < 10) {
				stepPos*=2;
			}
			transform.Translate (stepPos);
			modifyPosition ();

			yield return new WaitForSeconds (0.01f);
		}
		yield return null;
	}

    void playDeadSound()
    {
        Singleton<AudioManager>.Instance.playSound("fellground",transform,0.5f);
    }
    
    public bool getIsDead()
    {
        return isDead;
    }

    /// <summary>
    /// Fades the model from opaque to transparent over 1 s, then calls onDeadFinish.
    /// </summary>
    void dead()
	{
		TweenAlpha alpha = pp.gameObject.AddComponent<TweenAlpha>();
		alpha.from = 1f;
		alpha.to = 0f;
		alpha.delay = 0.0f;
		alpha.duration = 1f;
		
		alpha.PlayForward();
		EventDelegate.Add(alpha.onFinished, onDeadFinish);
	}
	/// <summary>
	/// Online, the object is destroyed; Destroy takes effect at the end of the frame, so the
	/// scoring below still runs. The local player's score is score * onNetTimes * arena multiplier.
	/// Offline, other characters are handed to AIManager, and the local player scores totalCount *
	/// arena multiplier.
	/// </summary>
	void onDeadFinish()
	{
		//show the result of game
		if (Singleton<GameValues>.Instance.OnNet)
		{
			Destroy (gameObject);

			if(playerType == EPlayerType.ePlayer){
				int allscore = Singleton<TempNetData> .Instance .score;
				allscore *= Singleton<AgeManager> .Instance .onNetTimes;
				allscore*= Singleton<AgeManager> .Instance .getArenaTimes();
				Singleton<UserDataManager> .Instance .setFinalScore(allscore);
				Singleton<UserDataManager> .Instance .setBestScore(allscore);
				Singleton<UserDataManager> .Instance .setBattleBestScore(allscore);
				if(Singleton<UserDataManager> .Instance .arenaData .arenaList[(int)Singleton<AgeManager> .Instance .arenaType].maxonlineScore < allscore){
					Singleton<UserDataManager> .Instance .arenaData .arenaList[(int)Singleton<AgeManager> .Instance .arenaType].maxonlineScore = allscore;
					Singleton<UserDataManager> .Instance .SaveArenaData();
				}

				// Reported scores are rounded down to hundreds and game time to tens, for example
				// 1234 becomes 1200 and 57 becomes 50.
				allscore = allscore / 100 * 100;

				UmengUtils.m_builder.SendMessageByID(GAEventType.NETSCORE,allscore.ToString());

				int netgametime = Singleton<UmengDataManager> .Instance .getCurrentGameTime ();
				netgametime = netgametime / 10 * 10;
				
				UmengUtils.m_builder.SendMessageByID(GAEventType.NETEACHTIME,netgametime.ToString());

                Debugger.Log("quit player dead quit");
				Singleton<GameValues>.Instance.resetAndPause();
				UIManager.CreateUI(UIType.UI_GameOver);
			}
		}
		else
		{
			if (playerType != EPlayerType.ePlayer)
			{
				Singleton<AIManager>.Instance.destoryAI(gameObject);
			}
			else{

				int allscore = Singleton<LevelManager> .Instance .totalCount;
				allscore*= Singleton<AgeManager> .Instance .getArenaTimes();
				
				if(Singleton<UserDataManager> .Instance .arenaData .arenaList[(int)Singleton<AgeManager> .Instance .arenaType].maxofflineScore < allscore){
					Singleton<UserDataManager> .Instance .arenaData .arenaList[(int)Singleton<AgeManager> .Instance .arenaType].maxofflineScore = allscore;
					Singleton<UserDataManager> .Instance .SaveArenaData();
				}

				Singleton<UserDataManager> .Instance .setFinalScore(allscore);
				Singleton<UserDataManager> .Instance .setBestScore(allscore);
				Singleton<UserDataManager> .Instance .setAIBestScore(allscore);

				allscore = allscore / 100 * 100;

				UmengUtils.m_builder.SendMessageByID(GAEventType.SCORE,allscore.ToString());

				int leistime = Singleton<UmengDataManager> .Instance .getCurrentGameTime ();
				leistime = leistime / 10 * 10;
				
				UmengUtils.m_builder.SendMessageByID(GAEventType.EACHTIME,leistime.ToString());

				Singleton<GameValues>.Instance.resetAndPause();
				UIManager.CreateUI(UIType.UI_GameOver);
			}
		}
	}

	/// <summary>
	/// Plays the direction's Animator state on pp directly; a direction outside the four cases
	/// plays nothing.
	/// </summary>
	public void changePlayerState1(EDirectionState state)
	{
		string changeAni = string.Empty;
		switch (state)
		{
			case EDirectionState.Up:
				changeAni = "player_up";
				break;
			case EDirectionState.Down:
				changeAni = "player_down";
				break;
			case EDirectionState.Left:
				changeAni = "player_left";
				break;
			case EDirectionState.Right:
				changeAni = "player_right";
				break;
		}
		if(changeAni != string.Empty){
			pp.GetComponent<Animator>().Play(changeAni);
		}
	}

	//隐形相关
	public void show(bool isshow)
	{
        if (staticMiss == false)
        {
            return;
        }

        if (isMoving == isshow) {
			return;
        }

        if (!isshow) {
			if(isArrowMoving && playerType == EPlayerType.ePlayer){
				return;
            }
        }

        renderDic = gameObject.GetComponentsInChildren<SpriteRenderer>();
        for (int i = 0; i < renderDic.Length; i++)
        {
            tweenAlpha(renderDic[i].gameObject, isshow);
        }

        tweenAlpha(transform.Find("pp").Find("name").gameObject, isshow);
    }

    /// <summary>
    /// Updates isArrowMoving before the early return for moving, so the aim state is recorded even
    /// when no fade happens.
    /// </summary>
    public void arrowshow(bool isarrowshow)
    {
        if (staticMiss == false)
        {
            return;
        }

        if (isArrowMoving == isarrowshow)
        {
            return;
        }
        isArrowMoving = isarrowshow;

        if (!isarrowshow)
        {
            if (isMoving)
            {
                return;
            }
        }

        renderDic = gameObject.GetComponentsInChildren<SpriteRenderer>();
        for (int i = 0; i < renderDic.Length; i++)
        {
            tweenAlpha(renderDic[i].gameObject, isarrowshow);
        }

        tweenAlpha(transform.Find("pp").Find("name").gameObject, isarrowshow);
    }

    /// <summary>
    /// Replaces any running fade so each fade starts from full 0 or 1 rather than a partial value,
    /// and lasts 0.5 s.
    /// </summary>
    private void tweenAlpha(GameObject obj, bool isshow)
    {
        if (obj.GetComponent<TweenAlpha>())
        {
            Destroy(obj.GetComponent("TweenAlpha"));
        }
        var alpha = obj.AddComponent<TweenAlpha>();

        alpha.from = isshow ? 0 : 1;
        alpha.to = isshow ? 1 : 0;
        alpha.delay = 0.0f;
        alpha.duration = 0.5f;

        alpha.PlayForward();
    }

    //穿透相关
    public void setThroughWall()
	{
		throughWall = true;
		transform.Find("box_obstacle").GetComponent<BoxCollider>().enabled = false;
	}

	public void setThroughBlankG()
	{
		transform.Find("box_blankground").GetComponent<BoxCollider>().enabled = false;
	}

	/// <summary>
	/// Each call appends to m_skillList, so repeated types are kept. It resets the arrow attributes
	/// before applying the new type's bonus. currentSkill must already hold the type for Radial and
	/// Sniper. For example Sniper with value4 2 turns hitInter 0.5 into 0.25.
	/// </summary>
	public void changeArrow(ESkillType type)
	{
		m_skillList.Add(type);
		arrowType = type;

		//reset all arrows' attributes as base
		resetAllArrowsAttributes();

		Dictionary<int, SkillData> currentSkill = m_skillController.m_currentSkillList;

		if (type == ESkillType.Change_Radial) {
			radialTime = currentSkill [(int)type].value1;
		}
		if (type == ESkillType.Change_Sniper) {
			hitInter /= currentSkill [(int)type].value4;
		}


		if (m_arrowEvent)
		{
			m_arrowEvent.changeArrow();
		}
	}

    /// <summary>
    /// Puts radialTime back to 1 and lets SkillController rebuild the other attributes, so bonuses
    /// from an earlier arrow type do not stack.
    /// </summary>
    void resetAllArrowsAttributes()
	{
		radialTime = 1f;
		m_skillController.updateBaseAttributes ();
    }

    /// <summary>
    /// Knocks the body back along the hit's y angle. back() moves 7 steps with weights 7 down to 1,
    /// 28 * 0.03 * _repel in total. For example _repel 1 moves about 0.84 units, or 0.28 in the
    /// eHot arena, which divides by 3.
    /// </summary>
    public void Hitted(Vector3 angle,float _repel)
	{
		hittedAngle = angle;
		float addX = Mathf.Sin(angle.y*Mathf.PI/180);
		float addZ = Mathf.Cos(angle.y*Mathf.PI/180);

		float repelValue = 0.03f*_repel;
		if (Singleton<AgeManager> .Instance .arenaType == EArenaType.eHot) {
			repelValue/=3;
		}
		StartCoroutine(back(new Vector3(addX,0f,addZ)*repelValue));
		play3DAnimation("hit");

		m_bodyctrl.Hitted ();
	}

    public void CritAnimation()
    {
        GameObject run = Instantiate(Resources.Load("prefab/Animator/CritAnimate"), Vector3.zero, Quaternion.identity) as GameObject;
        run.transform.parent = transform;
        run.transform.localScale = Vector3.one;
        run.transform.name = "crit";
        run.transform.localRotation = Quaternion.Euler(90, 0, 0);
    }

    /// <summary>
    /// isHitted covers the whole knockback so a wall jump cannot start mid-push; each step is
    /// clamped to the map.
    /// </summary>
    IEnumerator back(Vector3 pos)
	{
		isHitted = true;
		for (int i = 0; i < 7; i++)
		{
			transform.Translate(pos * (7-i));
			modifyPosition();
			yield return new WaitForSeconds(0.01f);
		}
		isHitted = false;
		yield return null;
	}
	public void setLastHitAngle(Vector3 angle){
		lastHittedAngle = angle;
	}

	/// <summary>
	/// Loads the pet prefab named after the skill type, places it within ±1 of the player and
	/// attaches the matching behaviour. The boomerang pet is parented to the player at a local
	/// offset of up to ±2 instead. A type without a case still joins m_babyList without a
	/// behaviour.
	/// </summary>
	public void createBaby(ESkillType _type)
	{
		GameObject baby = Instantiate(Resources.Load("Baby/"+_type.ToString())) as GameObject;
		baby.transform.parent = Singleton<GameValues>.Instance.BabyObjects.transform;
		baby.transform.localPosition = new Vector3(transform.localPosition.x+UnityEngine.Random.Range(-1f,1f),
            playerY, transform.localPosition.z+UnityEngine.Random.Range(-1f,1f));
		baby.transform.localRotation = Quaternion.identity;
		switch(_type){
            case ESkillType.Pet_DirectionSameBaby:
                BabyDirectionSame sameB = baby.AddComponent<BabyDirectionSame>();
                sameB.setPlayer(transform);
                break;
            case ESkillType.Pet_BoomerangBaby:
                baby.transform.parent = transform;
                baby.transform.localPosition = new Vector3(UnityEngine.Random.Range(-2f,2f),0f, UnityEngine.Random.Range(-2f,2f));

                BabyBoomerang boomerB = baby.AddComponent<BabyBoomerang>();
                boomerB.setPlayer(transform);
                break;
            case ESkillType.Pet_TrackBaby:
                BabyTrack trackB = baby.AddComponent<BabyTrack>();
                trackB.setPlayer(transform);
                break;
            case ESkillType.Pet_ObliqueBaby:
                BabyOblique obliqueB = baby.AddComponent<BabyOblique>();
                obliqueB.setPlayer(transform);
                break;
            case ESkillType.Pet_Shuriken:
                BabyShuriken shurikenB = baby.AddComponent<BabyShuriken>();
                shurikenB.setPlayer(transform);
                break;
            case ESkillType.Pet_LaserCannonBaby:
                BabyLaserCannon laserB = baby.AddComponent<BabyLaserCannon>();
                laserB.setPlayer(transform);
                break;
            case ESkillType.Pet_SickleBaby:
                BabySickle sickleB = baby.AddComponent<BabySickle>();
                sickleB.setPlayer(transform);
                break;
            case ESkillType.Pet_BombCircle:
                BabyBombCircle bombCircleB = baby.AddComponent<BabyBombCircle>();
                bombCircleB.setPlayer(transform);
                break;
        }
		
		m_babyList.Add (baby.transform);
	}

	/// <summary>
	/// Registers a pet created elsewhere so the baby* broadcasts and the death cleanup reach it.
	/// </summary>
	public void OnNetBaby(GameObject obj)
	{
		m_babyList.Add (obj.transform);
	}
	
	//宝宝自动射击
	public void babyAutoShoot()
	{
		for (int i = 0; i < m_babyList.Count; i++) {
			m_babyList[i].GetComponent<BabyBase>().setAutoShoot();
		}
	}

	//宝宝射击
	public void babyShoot()
	{
		for (int i = 0; i < m_babyList.Count; i++) {
			m_babyList[i].GetComponent<BabyBase>().OnShoot();
		}
	}
	
	public void babyShootOver()
	{
		for (int i = 0; i < m_babyList.Count; i++) {
			m_babyList[i].GetComponent<BabyBase>().OnShootOver();
		}
	}

	//宝宝移动
	public void babyMove()
	{
		for (int i = 0; i < m_babyList.Count; i++) {
			m_babyList[i].GetComponent<BabyBase>().OnMove();
		}
	}
	//宝宝转身
	public void babyAnimate(EDirectionState state)
	{
		for (int i = 0; i < m_babyList.Count; i++) {
			m_babyList[i].GetComponent<BabyBase>().OnAnimate(state);
		}
	}
	public void babyShow(bool isshow)
	{
		for (int i = 0; i < m_babyList.Count; i++) {
			m_babyList[i].gameObject.SetActive(isshow);
		}
	}

	//持盾
	public void getShield(long startTime = 0)
	{
		// The first nonzero start time is kept, so the ring keeps one shared phase.
		if (shieldStartTime == 0) {
			if(startTime != 0){
				shieldStartTime = startTime;
			}
		}
		if (shieldCount >= 2) {
			return;
		}
		int dunSkillNum = 0;
		if(m_skillController.m_currentSkillList.ContainsKey((int)ESkillType.Get_Shield)) {
			dunSkillNum ++;
		}
		if(m_skillController.m_currentSkillList.ContainsKey((int)ESkillType.Get_Shield1)) {
			dunSkillNum ++;
		}
		if (shieldCount >= dunSkillNum) {
			return;
		}
		if (shieldCount == 0)
		{
			GameObject dun = Instantiate(Resources.Load("player/weapon/dun")) as GameObject;
			dun.transform.parent = rotateDun;
			dun.transform.localScale = Vector3.one*1f;
			dun.transform.localPosition = new Vector3(0,1f,0);
			dun.transform.localRotation = Quaternion.Euler(Vector3.zero);
			m_shield.Add(dun);
			
			if(startTime != 0){
				int zrotation = getStartAngle(shieldStartTime);
				rotateDun.localRotation = Quaternion.Euler(rotateDun.eulerAngles.x,zrotation,rotateDun.eulerAngles.z);
			}
		}
		else if (shieldCount == 1)
		{
			GameObject dun = Instantiate(Resources.Load("player/weapon/dun")) as GameObject;
			dun.transform.parent = rotateDun;
			dun.transform.localScale = Vector3.one*1f;
			dun.transform.localPosition = new Vector3(0,-1f,0);
			dun.transform.localRotation = Quaternion.Euler(Vector3.zero);
			m_shield.Add(dun);
		}
		else
		{
			return;	
		}

		shieldCount++;
	}

	//持标
	public void getShuriken(long startTime = 0)
	{
		if (shurikenStartTime == 0) {
			if(startTime != 0){
				shurikenStartTime = startTime;
			}
		}
		if (ShurikenCount >= 2) {
			return;
		}
		int shSkillNum = 0;
		if(m_skillController.m_currentSkillList.ContainsKey((int)ESkillType.Get_Bodyguard)) {
			shSkillNum ++;
		}
		if(m_skillController.m_currentSkillList.ContainsKey((int)ESkillType.Get_Bodyguard1)) {
			shSkillNum ++;
		}
		if (ShurikenCount >= shSkillNum) {
			return;
		}
		if (ShurikenCount == 0)
		{
			GameObject shuriken = Instantiate(Resources.Load("player/weapon/biao")) as GameObject;
			shuriken.transform.parent = rotateSh;
			shuriken.transform.localScale = Vector3.one*1f;
			shuriken.transform.localPosition = new Vector3(0,playerY+0.5f,0);
			shuriken.transform.localRotation = Quaternion.Euler(90,0,0);
			m_shuriken.Add(shuriken);
			
			if(startTime != 0){
				int zrotation = getStartAngle(shurikenStartTime);
				rotateSh.localRotation = Quaternion.Euler(rotateSh.eulerAngles.x ,-zrotation,rotateSh.eulerAngles.z);
			}
		}
		else if (ShurikenCount == 1)
		{
			GameObject shuriken = Instantiate(Resources.Load("player/weapon/biao")) as GameObject;
			shuriken.transform.parent = rotateSh;
			shuriken.transform.localScale = Vector3.one*1f;
			shuriken.transform.localPosition = new Vector3(0,-playerY-0.5f,0);
			shuriken.transform.localRotation = Quaternion.Euler(90,0,0);
			m_shuriken.Add(shuriken);
		}
		else
		{
			return;	
		}
		ShurikenCount++;
	}

	/// <summary>
	/// Nudges the character along (_x,_y) in 15 steps spaced 0.03 s apart.
	/// </summary>
	IEnumerator skateUpdate(float _x,float _y)
	{
		for (int i = 0; i < 15; i++)
		{
			yield return new WaitForSeconds(0.03f);
			transform.Translate(new Vector3(_x, 0, _y) * Time.deltaTime*0.2f);
		}
	}

	/// <summary>
	/// With Special_Skate, a local player who is not moving keeps gliding along the last stick
	/// direction at full speed. Online, both rings take their angle from the clock so all clients
	/// match. Offline, shields turn at +120 and shurikens at -120 degrees per second.
	/// </summary>
	void FixedUpdate()
	{
		if(isDead)
			return;

		if (playerType == EPlayerType.ePlayer && m_skillController && m_skillController.m_currentSkillList.ContainsKey((int)ESkillType.Special_Skate) && !isMoving)
		{
			transform.Translate(new Vector3(lastX, 0, lastY) * Time.deltaTime*moveSpeed);
			modifyPosition();
		}

		//guard rotate
		if (rotateDun && shieldCount > 0)
		{
			if(Singleton<GameValues> .Instance .OnNet){
				int zrotation = getStartAngle(shieldStartTime);
				rotateDun.localRotation = Quaternion.Euler(rotateDun.eulerAngles.x, zrotation, rotateDun.eulerAngles.z);
			}else{
				rotateDun.localRotation = Quaternion.Euler(rotateDun.eulerAngles.x,rotateDun.eulerAngles.y+120 * Time.deltaTime,rotateDun.eulerAngles.z);
			}
		}

		//biao rotate
		if (rotateSh && ShurikenCount > 0)
		{
			if(Singleton<GameValues> .Instance .OnNet){
				int zrotation = getStartAngle(shurikenStartTime);
				rotateSh.localRotation = Quaternion.Euler(rotateSh.eulerAngles.x, -zrotation, rotateSh.eulerAngles.z);
			}else{
				rotateSh.localRotation = Quaternion.Euler(rotateSh.eulerAngles.x,rotateSh.eulerAngles.y-120 * Time.deltaTime,rotateSh.eulerAngles.z);
			}
		}
	}

    //获取开始角度
	int getStartAngle(long startTime)
	{
		long curserver = 0;
		if (Singleton<TempNetData> .Instance .herosList != null) {
			curserver = NetUtil .GetTimeStamp()-Singleton<TempNetData> .Instance .enterRoomTime+Singleton<TempNetData> .Instance .herosList .enterRoomTime;
		}

		long dis = curserver - startTime;
		dis = dis%(7*360);
		dis /= 7;
		return (int)dis;
	}

	/// <summary>
	/// Accepts a hit at most once per hittedInterval and records the time on acceptance, so call it
	/// only when the hit will be applied. Hits at 1.0 s and 1.2 s accept only the first.
	/// </summary>
	public bool getCanHitted()
	{
		if (Time.time - hittedTime > hittedInterval)
		{
			hittedTime = Time.time;
			return true;
		}
		return false;
	}

	public ESkillType getType()
	{
		return arrowType;
	}
	
	public bool contains(ESkillType _type){
		if (!m_skillController) {
			return false;
		}
		if (m_skillController.m_currentSkillList.ContainsKey((int)_type)) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Also stores the resolved path in arrowPath as a side effect.
	/// </summary>
	public string getPath(){
		ESkillType type = getType ();
		arrowPath = Utils .getArrowPath (type);
		return arrowPath;
	}
	
}
