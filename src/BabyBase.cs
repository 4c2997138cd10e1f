/*
 * Shared base for pets that follow an owner transform. setPlayer caches the owner's PlayerEvent
 * and ArrowEvent and marks whether the owner is the local player; subclasses then drive movement
 * and shooting through the abstract hooks. When online, pets of the local player publish their
 * position, aim and last shot time through updateJsonData, while remote copies are driven by
 * OnNetMove and OnNetShoot. Update removes and destroys the pet once its owner is gone.
 */
using UnityEngine;
using LitJson;

public abstract class BabyBase : MonoBehaviour
{
	protected EDirectionState direction = EDirectionState.Right;
	protected string currentStr = string.Empty;

	protected Transform parentPlayer;
	protected PlayerEvent m_playerEvent;
	protected ArrowEvent m_arrowEvent;

	protected JsonData m_jsonData = new JsonData();
	protected float shootCurrentTime = 0f;
	protected bool autoShooter = false;
	protected long m_shootTime = 0;
	protected float m_shootAngle = 0;
	protected float m_angle = 0;
	protected float m_angleX;
	protected float m_angleY;

	/// <summary>
	/// Set only in setPlayer, and only ever to true.
	/// </summary>
	protected bool m_isPlayer;
	public abstract void OnNetMove(float x, float z, float vx, float vy);
	public abstract void OnNetShoot(long shootTime, float shootAngle);

	public void setPlayer(Transform _player)
	{
		parentPlayer = _player;
		m_playerEvent = parentPlayer.GetComponent<PlayerEvent>();
		m_arrowEvent = parentPlayer.GetComponent<ArrowEvent>();

		if (m_playerEvent.playerType == EPlayerType.ePlayer)
			m_isPlayer = true;
	}

	public void setAutoShoot()
	{
		// Auto mode turns on when the owner has any auto skill or the fire melee skill.
		if (m_arrowEvent.autoType != ESkillType.TYPE_END || m_arrowEvent.meleeType == ESkillType.Melee_Fire)
		{
			autoShooter = true;
		}
	}

	public void updateJsonData()
	{
		if (!m_isPlayer)
			return;
		if (!Singleton<GameValues>.Instance.OnNet)
			return;
		// Position and direction components are sent as hundredths, truncated: a localPosition.x
		// of 1.257 is sent as 125. The angle and shot time go unscaled.
		m_jsonData["x"] = (int)(transform.localPosition.x * 100f);
		m_jsonData["y"] = (int)(transform.localPosition.z * 100f);
		m_jsonData["vx"] = (int)(m_angleX * 100f);
		m_jsonData["vy"] = (int)(m_angleY * 100f);

		m_jsonData["angle"] = m_angle;
		// Subclasses compare this timestamp in OnNetShoot to skip a shot they already fired.
		m_jsonData["time"] = m_shootTime;
		m_jsonData["entityId"] = eneityid;
	}

	public JsonData getJsonData()
	{
		return m_jsonData;
	}

	public abstract void OnShoot();
	public abstract void OnMove();

	public virtual void OnShootOver()
	{
		autoShooter = false;
	}

	public virtual void OnAnimate(EDirectionState _state)
	{

	}
	protected float shootUpdateTime = 1;

	protected float findCurrentTime = 0;
	protected float findUpdateTime = 1;
	protected float findDistance = 8f;
	protected Transform target;

	protected float moveCurrentTime;
	protected float moveUpdateTime;
	protected float x, y, ran1, ran2, ran3;

	public string babyid;
	public long eneityid;
	protected float randomx;
	protected float randomz;
	protected float rotateCurrentTime;
	protected float rotateUpdateTime = 1f;

	public void changeSprite(float angle)
	{
		// Turns only about Y, adding a fixed 90-degree offset to the given angle.
		transform.localRotation = Quaternion.Euler(0f, angle + 90f, 0f);
	}

	void Update()
	{
		if (!parentPlayer)
		{
			Singleton<BabyManager>.Instance.removeBaby(babyid);
			GameObject.Destroy(gameObject);
		}
	}
}
