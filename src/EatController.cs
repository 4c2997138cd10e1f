/*
 * Handles pickups touched by a trigger collider on a child of a unit. Objects tagged Exp or HP are
 * consumed, and when the magnet flag is set a short fly-to-unit animation plays as well. check
 * must run first: it caches the parent's PlayerEvent, HPController and SkillController and this
 * object's BoxCollider, and until then triggers are ignored. Online, the local player records the
 * eaten item in TempNetData and removes it. Offline, experience or health is granted directly.
 */
using UnityEngine;
using System.Collections;

public class EatController : MonoBehaviour {

	private PlayerEvent m_playerEvent;
	private HPController m_hpController;
	private BoxCollider m_boxCollider;
	private SkillController m_skillCtrl;
    /// <summary>
    /// Set by setScale. When true, pickups also spawn a fading copy through eatAnimation instead of
    /// only being consumed.
    /// </summary>
    public bool isMagnet;

 	private Vector3 m_scaleInit = Vector3.zero;
 	/// <summary>
 	/// Offline the player gains this times PlayerEvent.replyExp per Exp pickup; for example, with
 	/// replyExp at 1.5 one pickup adds 1.5 experience.
 	/// </summary>
 	private float eatexp = 1f;

	public void check () {
		checkTarget();
	}
	
	#region 气泡碰撞
	void OnTriggerEnter(Collider other) {
        if (!m_playerEvent)
        {
            return;
        }
        if (!other.transform)
        {
            return;
        }
		if(other.transform.tag=="Exp"){
			// During the first game an Exp pickup is only destroyed and reported to the guide, and
			// no experience is granted.
			if (Singleton<UserDataManager>.Instance.getIsFirstGame())
			{
				GameObject.Destroy(other.gameObject);
				Singleton<GuideManager>.Instance.eatExp();
				return;
			}
			else
			{
                if (!isMagnet)
                {
                    eatExp(other.gameObject);
                }
                else
                {
                    if (Singleton<GameValues>.Instance.OnNet)
                    {
                        eatAnimation(other.gameObject, EEatType.EXP);
                    }
                    else
                    {
                        playAnimate(other.transform, EEatType.EXP);
                    }
                }
			}
		}
		// HP pickups skip the first-game check, so they are eaten the same way in any game.
		if(other.transform.tag=="HP"){
            if (!isMagnet)
            {
                eatHP(other.gameObject);
			}
			else{				
				if (Singleton<GameValues>.Instance.OnNet)
				{
					eatAnimation(other.gameObject, EEatType.HP);
				}
				else
				{
					playAnimate(other.transform, EEatType.HP);
				}
			}
		}
	}
	#endregion

	#region 设置范围大小
	/// <summary>
	/// Sizes multiply, so repeated calls compound: two calls with 2 give four times the original
	/// size. Needs check to have cached the collider.
	/// </summary>
	public void setScale(float scale){
        isMagnet = true;
		m_boxCollider.size *= scale;
	}
	#endregion

	#region 动画吸取气泡
	/// <summary>
	/// Eats the item at once, then spawns a fresh copy from the matching prefab with its collider
	/// disabled so it cannot retrigger. The copy tweens over 0.15 s from the item's spot to the
	/// parent's position at height 0.6 while fading out, and onEatFinish destroys it after 0.2 s,
	/// just after both tweens end.
	/// </summary>
	void eatAnimation(GameObject other, EEatType type)
	{
		// The position is read before eatExp or eatHP removes the item.
		Vector3 pos =  other.transform.localPosition;
		string path = string.Empty;

		if (type == EEatType.EXP)
		{
			path = "prefab/Foods/Exp";
			eatExp(other);
		}
		else
		{
			path = "prefab/Foods/HP";
			eatHP(other);
		}

		GameObject obj = Instantiate(Resources.Load(path)) as GameObject;
		obj.GetComponent<BoxCollider>().enabled = false;
		obj.transform.localPosition = new Vector3(pos.x, 0.6f, pos.z);
		obj.transform.localRotation = Quaternion.Euler(new Vector3(90, 0, 0));

		TweenPosition posaninode = obj.AddComponent<TweenPosition>();
		// Easing curve: at half time the copy has covered 30% of the distance, then it catches up
		// by the end.
		posaninode.animationCurve = new AnimationCurve(new Keyframe[] { new Keyframe(0.0f, 0.0f), new Keyframe(0.5f, 0.3f), new Keyframe(1.0f, 1.0f) });
		posaninode.from = new Vector3(pos.x, 0.6f, pos.z);
		posaninode.to = new Vector3(transform.parent.localPosition.x, 0.6f, transform.parent.localPosition.z);
		posaninode.duration = 0.15f;
		posaninode.style = UITweener.Style.Once;
		posaninode.PlayForward();

		TweenAlpha alpha = obj.AddComponent<TweenAlpha>();
		alpha.from = 1;
		alpha.to = 0;
		alpha.duration = 0.15f;
		alpha.PlayForward();
		StartCoroutine(onEatFinish(obj));
	}

	IEnumerator onEatFinish(GameObject obj)
	{
		yield return new WaitForSeconds(0.2f);
		GameObject.Destroy(obj);
	}

	#endregion

	#region 吃掉气泡
	/// <summary>
	/// Plays the eat effect on the parent, then branches. Online, nothing more happens unless the
	/// unit is ePlayer. With per-food updates on, the item's name must parse as an integer id;
	/// otherwise id 1 is recorded. Type 1 marks experience. Offline, the item is removed, and then
	/// the player gains eatexp times replyExp while other unit types add 10 to their
	/// SkillController total.
	/// </summary>
	void eatExp(GameObject other){
		PlayerEffect.EatExp(transform.parent);
		if (Singleton<GameValues>.Instance.OnNet)
		{
			if (m_playerEvent.playerType == EPlayerType.ePlayer)
			{
				if(Singleton<GameValues>.Instance.isUpdateNetFood ){
					string index  = other.gameObject.name;
					int id;
					if(!int.TryParse(index, out id)){
						Singleton<TestManager>.Instance.showLog("error-----eatExp ====name ==="+index);
						return;
					}
					// Skips a pickup whose x and z exactly match the last recorded eat, so the
					// same position is not reported twice.
					if(Singleton<TempNetData>.Instance.eatObjX == other.transform.localPosition.x){
						if(Singleton<TempNetData>.Instance.eatObjY == other.transform.localPosition.z){
							return;
						}
					}
					Singleton<TempNetData>.Instance.eatObjId = id;
					Singleton<TempNetData>.Instance.eatObjType = 1;	
					Singleton<TempNetData>.Instance.eatObjX = other.transform.localPosition.x;	
					Singleton<TempNetData>.Instance.eatObjY = other.transform.localPosition.z;	
					Singleton<FoodsManager>.Instance.removeFood(other.gameObject);
				}
				else{
					Singleton<TempNetData>.Instance.eatObjId = 1;
					Singleton<TempNetData>.Instance.eatObjType = 1;	
					Singleton<FoodsManager>.Instance.removeFood(EFoodType.Exp, other.gameObject);
				}
			}
		}
		else
		{
			Singleton<FoodsManager>.Instance.removeFood(EFoodType.Exp, other.gameObject);
			if(m_playerEvent.playerType == EPlayerType.ePlayer){
				Singleton<LevelManager>.Instance.addExp(eatexp*m_playerEvent.replyExp);
			}else{
				m_skillCtrl.totalCount += 10;
			}
			
		}
	}

	/// <summary>
	/// Mirrors eatExp with type 2. Offline it adds 20 times replyHP to the parent's HPController
	/// for any unit type before removing the item; for example, replyHP 1.5 restores 30.
	/// </summary>
	void eatHP(GameObject other){

		PlayerEffect.EatHP(transform.parent);
		if (Singleton<GameValues>.Instance.OnNet)
		{
			if (m_playerEvent.playerType == EPlayerType.ePlayer)
			{
				if(Singleton<GameValues>.Instance.isUpdateNetFood ){
					string index  = other.gameObject.name;
					int id = int.Parse(index);
					if(Singleton<TempNetData>.Instance.eatObjX == other.transform.localPosition.x){
						if(Singleton<TempNetData>.Instance.eatObjY == other.transform.localPosition.z){
							return;
						}
					}
					Singleton<TempNetData>.Instance.eatObjId = id;
					Singleton<TempNetData>.Instance.eatObjType = 2;	
					Singleton<TempNetData>.Instance.eatObjX = other.transform.localPosition.x;	
					Singleton<TempNetData>.Instance.eatObjY = other.transform.localPosition.z;	
					Singleton<FoodsManager>.Instance.removeFood(other.gameObject);
				}
				else{
					Singleton<TempNetData>.Instance.eatObjId = 1;
					Singleton<TempNetData>.Instance.eatObjType = 2;	
					Singleton<FoodsManager>.Instance.removeFood(EFoodType.HP, other.gameObject);
				}
			}
		}
		else
		{
			transform.parent.GetComponent<HPController>().addHP(20f*m_playerEvent.replyHP);
			Singleton<FoodsManager>.Instance.removeFood(EFoodType.HP, other.gameObject);
		}
	}

	/// <summary>
	/// Both magnet branches end in eatAnimation; this wrapper only passes on the Transform's
	/// GameObject.
	/// </summary>
	void playAnimate(Transform _tran, EEatType _type){
		eatAnimation ( _tran.gameObject,  _type);
	}
	
	IEnumerator onEXPFinish(GameObject other){
		yield return new WaitForSeconds(0.2f);
		eatExp(other);
	}
	IEnumerator onHPFinish(GameObject other){
		yield return new WaitForSeconds(0.2f);
		eatHP(other);
	}
	#endregion

	/// <summary>
	/// Lookups go through the parent because this collider sits on a child of the unit.
	/// </summary>
	private void checkTarget(){
		m_playerEvent = transform.parent.GetComponent<PlayerEvent>();
		m_hpController = transform.parent.GetComponent<HPController>();
		m_skillCtrl = transform.parent.GetComponent<SkillController>();
		m_boxCollider = GetComponent<BoxCollider>();
	}


	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
