/*
 * Tracks a unit's health and draws it as a bar: a Forward child scaled to the HP fraction over a
 * Backward child scaled to the maximum, with tick marks every 25 HP. check resets HP to the shared
 * static maximum, finds the bar children and builds the ticks; after that, setMaxHP and addMaxHP
 * also rebuild the ticks. Health changes are clamped to 0..MaxHP, and HP at 0 triggers the fall on
 * PlayerEvent. Once regeneration is enabled, Update starts a coroutine that heals in steps every
 * 0.4 s until full.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HPController : MonoBehaviour {

	private PlayerEvent m_playerEvent;
	public float MaxHP = 125;
	private float MaxHPInit = 125;
	/// <summary>
	/// Shared starting maximum: check copies it into MaxHP, and bar width is scaled relative to it.
	/// </summary>
	public static  float MAXHPINIT = 125;
	public Transform Target;
	public float HP=0;
	private Transform Forward;
	private Transform Backward;
	private float perLine = 25;
	private List<GameObject> lineList = new List<GameObject>();
	private float scaleXInit;
	private float currentScale;
	private bool isInit = false;

	private bool isGuideHP = false;

	public void check () {
		m_playerEvent = GetComponent<PlayerEvent>();

		MaxHP = MAXHPINIT;
		HP = MaxHP;
		checkTarget();
		UpdateHP();
		updateLine();
		isInit = true;
		// A guide setting requested before check is applied again here, since check has just
		// overwritten HP and MaxHP.
		if(isGuideHP){
			setGuideHP();
		}
	}

	void Start () {
	
	}

	private void checkTarget(){
		Transform tran = transform.Find("HP");
		Forward = tran.Find("HP_forward");
		Backward = tran.Find("HP_backward");
		scaleXInit = Forward.localScale.x;
		// Bar width grows with MaxHP: at MaxHP 250 against an initial 125 it is twice the starting
		// width.
		currentScale = scaleXInit*MaxHP/MAXHPINIT;
		MaxHPInit = MAXHPINIT;
	}

	private void updateLine(){
		for(int i = 0; i < lineList.Count; i++)
			GameObject.Destroy(lineList[i]);
		lineList.Clear();
		// Old marks are destroyed first. There is one mark per 25 HP plus one, so MaxHP 125 gives
		// 6 marks at x = -0.5, -0.3 and so on up to 0.5, spanning the bar's unit width.
		int lineCount = (int)(MaxHP/perLine)+1;
		while(lineList.Count < lineCount){
			GameObject g =Instantiate(Resources.Load("prefab/HPLine"),Vector3.zero ,Quaternion.identity) as GameObject;
			g.transform.parent = Backward;
			lineList.Add(g);
		}
		for(int i = 0; i < lineList.Count; i++){	
			lineList[i].transform.localPosition = new Vector3(-0.5f+i*perLine/MaxHP* 1,0,0);			
			lineList[i].transform.localScale = new Vector3(0.2f,0.12f,0.5f);
			lineList[i].transform.localRotation = Quaternion.Euler(Vector3.zero);
		}
	}

	public bool isReplyHP = false;
	// Update is called once per frame
	void Update () {
		// isReplyHP keeps a second coroutine from starting while one runs; the coroutine clears it
		// once HP is full.
		if(!isReplyHP && m_bReplyHP && HP < MaxHP){
			isReplyHP = true;
			StopCoroutine("replyHP");
			StartCoroutine("replyHP");
		}
	}

	public float getHP(){
		return HP;
	}
	public void setHP(float _HP){
		if(HP!=_HP){
			HP = _HP;
			if(HP<0)
				HP = 0;
			if(HP>MaxHP)
				HP= MaxHP;
			UpdateHP();
		}
	}
    public void UpdateHP()
    {
        float prec = HP / MaxHP;

        if (Forward)
        {
            // The fill is offset by half the missing width and scaled to the fraction: at half HP
            // and width 1 it sits at -0.25 with width 0.5.
            Forward.localPosition = new Vector3(-(1 - prec) * currentScale / 2, Forward.localPosition.y, Forward.localPosition.z);
            Forward.localScale = new Vector3(currentScale * prec, Forward.localScale.y, Forward.localScale.z);
            Backward.localScale = new Vector3(currentScale, Backward.localScale.y, Backward.localScale.z);
        }
        //死亡条件
        if (HP == 0 && m_playerEvent)
        {
            m_playerEvent.playFellGround();
        }
    }
	/// <summary>
	/// Clamps to 0..MaxHP and returns true when the unit is now at 0 HP. addHP reuses it with a
	/// negative amount, so healing is clamped the same way.
	/// </summary>
	public bool reduceHP(float _hp){
		HP-=_hp;
		if(HP<0)
			HP = 0;
		if(HP>MaxHP)
			HP= MaxHP;
		UpdateHP();
        return HP == 0;
	}
	public void addHP(float _hp){
		reduceHP (-_hp);
	}
	/// <summary>
	/// Raises both maximum and current HP by the same amount, so the missing health stays the same.
	/// </summary>
	public void addMaxHP(float _hp){
		MaxHP+= _hp;
		currentScale = scaleXInit*MaxHP/ MaxHPInit;
		Backward.localScale = new Vector3(currentScale, Backward.localScale.y, Backward.localScale.z);
		HP+= _hp;
		UpdateHP();
		if(isInit)
			updateLine();
	}
	/// <summary>
	/// Lowering the maximum cuts HP down to it; raising it leaves HP as it is.
	/// </summary>
	public void setMaxHP(float _hp){
		if(MaxHP==_hp)
			return;
		MaxHP = _hp;
		if(HP > MaxHP)
			HP = MaxHP;
		currentScale = scaleXInit*MaxHP/ MaxHPInit;
		Backward.localScale = new Vector3(currentScale, Backward.localScale.y, Backward.localScale.z);
		UpdateHP();
		if(isInit)
			updateLine();
	}
	public float getMaxHP(){
		return MaxHP;
	}

	public void guideHP(){
		isGuideHP = true;
		setGuideHP();
	}
	/// <summary>
	/// Forces 25 of 75 HP for the guide. Bar width is not recalculated, so only the fill fraction
	/// (one third) changes.
	/// </summary>
	void setGuideHP(){
		HP = 25;
		MaxHP = 75;
		UpdateHP();
		if(isInit)
		{
			updateLine();
		}
	}

    /// <summary>
    /// Each call adds 2 HP to the amount restored per 0.4 s step, so two calls heal 4 HP per step.
    /// </summary>
    public void HPReplySlow()
    {
        m_bReplyHP = true; 
        replyperHP += 2f;
    }
	public bool m_bReplyHP = false;
	private IEnumerator replyHP() 
	{
        while (transform && HP < MaxHP)
        {
            yield return new WaitForSeconds(0.4f); 
            replayHP1();
        }

        isReplyHP = false;
		yield return null;
	}
	public float m_pHitTime = 0.0f;
	float replyperHP = 0;
	/// <summary>
	/// Heals the smaller of replyperHP and the missing health, so HP never overshoots: with 3
	/// missing and 4 per step it adds 3.
	/// </summary>
	private void replayHP1(){
		float restHP = MaxHP - HP;         
		if (restHP > replyperHP) {
			restHP = replyperHP;                    
		} else if (restHP <= 0) {
			return;
		}
		addHP(restHP);		
	}
}
