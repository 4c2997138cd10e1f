/*
 * Hands its own game object back to PoolManager destroyTime seconds after Start. It uses the path
 * when type is none, and otherwise uses the Change_Radial type.
 */
using UnityEngine;

public class RadialDestroy : MonoBehaviour
{
	public float destroyTime = 3;
	public ESkillType type;
	public string path = string.Empty;
	
	void Start ()
	{
		Invoke("des",destroyTime);
	}
	
	void des()
	{
		if(type == ESkillType.none)
		{
			Singleton<PoolManager>.Instance.removePoolObjectByName(path,gameObject);	
		}
		else
		{
			Singleton<PoolManager>.Instance.removePoolObjectByType(ESkillType.Change_Radial,gameObject);	
		}
		

	}
	void Update ()
	{
	}
}
