/*
 * Caches objects from Resources.Load, keyed either by skill type or by resource path. For a skill
 * type, the path comes from SkillManager's skill list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ResourcesManager : Singleton<ResourcesManager>
{
	Dictionary<ESkillType,UnityEngine.Object> m_list = new Dictionary<ESkillType, UnityEngine.Object>();
	
	Dictionary<string,UnityEngine.Object> m_stringList = new Dictionary<string, UnityEngine.Object>();

	public UnityEngine.Object getObject(ESkillType type)
	{
		if(m_list.ContainsKey(type))
		{
			return m_list[type];
		}
		else
		{
			string path = Singleton<SkillManager>.Instance.m_SkillList[(int)type].path;
			var obj = Resources.Load(path);
			// Whatever Resources.Load returns, null included, is stored, so later calls for this
			// key never load again.
			m_list.Add(type,obj);
			return obj;
		}
	}
	
	public UnityEngine.Object getObject(string path)
	{
		if(m_stringList.ContainsKey(path))
		{
			return m_stringList[path];
		}
		else
		{
			var obj = Resources.Load(path);
			m_stringList.Add(path,obj);
			return obj;
		}
	}
}
