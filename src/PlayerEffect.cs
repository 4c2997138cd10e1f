/*
 * Static helpers play pickup, level-up and hit feedback for a unit. Each one returns early on a
 * null transform. When it goes on, it loads an effect prefab from Resources and attaches it at the
 * origin of the unit's effect mask, with identity rotation and unit scale. The pickup helpers also
 * play a sound.
 */
using UnityEngine;

public class PlayerEffect : Singleton<PlayerEffect>
{

	public static void EatHP(Transform player){
		if(player==null)
			return;

		Singleton<AudioManager>.Instance.playSound("hp", player, 0.5f);
		
		Transform effectMask = player.GetComponent<PlayerEvent>().m_bodyctrl.EffectMask.transform;
		GameObject effect = Instantiate (Resources.Load("Effect/jiaxue")) as GameObject;
		effect.transform.parent = effectMask;
		effect.transform.localPosition = new Vector3 (0,0,0);
		effect.transform.localRotation = Quaternion.identity;
		effect.transform.localScale = Vector3.one;
	}
	
	public static void EatExp(Transform player){
        if (player == null)
            return;
		
		Singleton<AudioManager>.Instance.playSound("exp", player, 0.5f);

        Transform effectMask = player.GetComponent<PlayerEvent>().m_bodyctrl.EffectMask.transform;
		GameObject effect = Instantiate (Resources.Load("Effect/jingyan")) as GameObject;
		effect.transform.parent = effectMask;
		effect.transform.localPosition = new Vector3 (0,0,0);
		effect.transform.localRotation = Quaternion.identity;
		effect.transform.localScale = Vector3.one;
  	}
	
 	public static void LevelUp(Transform player){
 		if(player==null)
			return;
		// Only the local player type gets level-up feedback; for any other type the method returns
		// before anything is spawned. The camera shake is played both before and after the effect
		// is attached.
		if(player.GetComponent<PlayerEvent>().playerType == EPlayerType.ePlayer)
        {
			Singleton<GameValues>.Instance.cameraShakeAni.Play("CamShake");
        }
		else 
			return;

        Transform effectMask = player.GetComponent<PlayerEvent>().m_bodyctrl.EffectMask.transform;
		GameObject effect = Instantiate (Resources.Load("Effect/shengji")) as GameObject;
		effect.transform.parent = effectMask;
		effect.transform.localPosition = new Vector3 (0,0,0);
		effect.transform.localRotation = Quaternion.identity;
		effect.transform.localScale = Vector3.one;
		Singleton<GameValues>.Instance.cameraShakeAni.Play("CamShake");
	}
 	/// <summary>
 	/// Hit feedback plays no sound, unlike the pickup helpers.
 	/// </summary>
 	public static void Hitted(Transform player){
		if(player==null)
			return;

        Transform effectMask = player.GetComponent<PlayerEvent>().m_bodyctrl.EffectMask.transform;
		GameObject effect = Instantiate (Resources.Load("Effect/shouji")) as GameObject;
		effect.transform.parent = effectMask;
		effect.transform.localPosition = new Vector3 (0,0,0);
		effect.transform.localRotation = Quaternion.identity;
		effect.transform.localScale = Vector3.one;
	}

 	/// <summary>
 	/// Life-steal reuses the health pickup feedback, sound included.
 	/// </summary>
 	public static void Vampire(Transform player){
		EatHP(player);
	}
}
