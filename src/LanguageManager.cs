using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Texts by TID in English and Simplified Chinese, read from CSV/language (tid, English, Chinese).
/// The language is the one saved by UserDataManager; with none saved it is English.
/// </summary>
public class LanguageManager : Singleton<LanguageManager>
{
	private Dictionary<string, string[]> m_texts;

	private SystemLanguage m_language;

	public SystemLanguage getLanguageType()
	{
		load();
		return m_language;
	}

	public void setLanguageType(SystemLanguage type)
	{
		load();
		m_language = type;
	}

	/// <summary>
	/// A TID missing from the table is returned as it is.
	/// </summary>
	public string getLanguageByTID(string tid)
	{
		load();
		string[] texts;
		if (!m_texts.TryGetValue(tid, out texts))
		{
			return tid;
		}
		return m_language == SystemLanguage.ChineseSimplified ? texts[2] : texts[1];
	}

	private void load()
	{
		if (m_texts != null)
		{
			return;
		}
		m_texts = new Dictionary<string, string[]>();
		foreach (string[] row in LoadSkill.getRows("CSV/language"))
		{
			m_texts[row[0]] = row;
		}
		// GetLanguage gives 0 when nothing was saved.
		int saved = Singleton<UserDataManager>.Instance.GetLanguage();
		m_language = saved == 0 ? SystemLanguage.English : (SystemLanguage)saved;
	}
}
