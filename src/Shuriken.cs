/*
 * Applies a hit to any player-tagged object a shuriken touches, taking the shuriken's grandparent
 * transform as its owner. Online, only the local player's shurikens report a fixed 10 damage, and
 * only against targets that carry EnemyMove. Offline, the target's HP drops by the owner's hit
 * value, and a kill by the local player grants experience. In both cases the target is knocked
 * back and a hit sound plays.
 */
using UnityEngine;

public class Shuriken : MonoBehaviour {

	Vector3 size;
	Transform player;
	PlayerEvent m_playerEvent;
	bool m_isPlayer;

	public Shuriken()
	{
	}

	void OnTriggerEnter(Collider other)
	{
		if (other == null)
			return;
		if (other.transform.tag != "Player")
			return;

		if (Singleton<GameValues>.Instance.OnNet)
		{
			if (m_isPlayer){
				EnemyMove em = other.transform.GetComponent<EnemyMove>();
				if (em){
					// Online, HP does not change here; the loss is queued as a negative amount
					// together with the target's id.
					Singleton<TempNetData>.Instance.enemyHurt += -10f;
					Singleton<TempNetData>.Instance.enemyId = em.entityId;
				}
			}
		}
		else
		{
			bool isKilled = other.transform.GetComponent<HPController>().reduceHP(transform.parent.parent.GetComponent<PlayerEvent>().hit);
			if (isKilled && player && player.GetComponent<PlayerEvent>().playerType == EPlayerType.ePlayer)
			{
				// The kill reward is 10 times the owner's replyExp.
				Singleton<LevelManager>.Instance.addExp(10f * player.GetComponent<PlayerEvent>().replyExp);
			}
		}

		if (player){
			other.transform.GetComponent<PlayerEvent>().Hitted(transform.eulerAngles,player.GetComponent<PlayerEvent>().repel);
			int random = Random.Range(1, 4);
			if (m_playerEvent.playerType == EPlayerType.ePlayer)
				Singleton<AudioManager>.Instance.playSound("hitother" + random.ToString(), other.transform, 5f);
			else
				Singleton<AudioManager>.Instance.playSound("hitother" + random.ToString(), other.transform, 1f);
		}
	}
	
	void Start()
	{
		size = GetComponent<BoxCollider>().size;
		// The shuriken must sit exactly two levels below its owner.
		player = transform.parent.parent;
		m_playerEvent = player.GetComponent<PlayerEvent>();
		m_isPlayer = m_playerEvent.playerType == EPlayerType.ePlayer;
	}
	
	void Update()
	{
	}
}
