using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Reads the data tables in Resources/CSV. Each is a text asset of comma separated rows whose first
/// line is a header; an empty cell takes the column's default.
/// </summary>
public static class LoadSkill
{
	/// <summary>
	/// The rows of a table after its header, blank lines left out.
	/// </summary>
	public static List<string[]> getRows(string path)
	{
		List<string[]> rows = new List<string[]>();
		TextAsset ta = Resources.Load(path) as TextAsset;
		string[] lines = ta.text.Split('\n');
		for (int i = 1; i < lines.Length; i++)
		{
			string line = lines[i].TrimEnd('\r');
			if (line.Length > 0)
			{
				rows.Add(line.Split(','));
			}
		}
		return rows;
	}

	private static float getFloat(string[] row, int i, float def)
	{
		if (i >= row.Length || row[i].Length == 0)
		{
			return def;
		}
		return float.Parse(row[i], CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Columns: id, ContentID, icon, value1..value4, rate, then the multipliers ModiHit, ModiDefence,
	/// ModiSpeed, ModiDistance, ModiArrowSpeed, ModiHitInter (default 1), ModiHP (added, default 0),
	/// repel, arrowScale (default 1) and maxLevel (default 1). Trailing empty cells may be left out.
	/// </summary>
	public static Dictionary<int, SkillData> getSkillDictionary(string path)
	{
		Dictionary<int, SkillData> dic = new Dictionary<int, SkillData>();
		foreach (string[] c in getRows(path))
		{
			SkillData data = new SkillData();
			int id = int.Parse(c[0]);
			data.type = (ESkillType)id;
			data.ContentID = int.Parse(c[1]);
			data.icon = c[2];
			data.value1 = getFloat(c, 3, 0f);
			data.value2 = getFloat(c, 4, 0f);
			data.value3 = getFloat(c, 5, 0f);
			data.value4 = getFloat(c, 6, 0f);
			data.rate = getFloat(c, 7, 0f);
			data.ModiHit = getFloat(c, 8, 1f);
			data.ModiDefence = getFloat(c, 9, 1f);
			data.ModiSpeed = getFloat(c, 10, 1f);
			data.ModiDistance = getFloat(c, 11, 1f);
			data.ModiArrowSpeed = getFloat(c, 12, 1f);
			data.ModiHitInter = getFloat(c, 13, 1f);
			data.ModiHP = getFloat(c, 14, 0f);
			data.repel = getFloat(c, 15, 1f);
			data.arrowScale = getFloat(c, 16, 1f);
			data.maxLevel = (int)getFloat(c, 17, 1f);
			dic[id] = data;
		}
		return dic;
	}

	/// <summary>
	/// Rows "key,id,id,...": the ids listed under each key.
	/// </summary>
	private static Dictionary<int, List<int>> getLists(string path)
	{
		Dictionary<int, List<int>> dic = new Dictionary<int, List<int>>();
		foreach (string[] c in getRows(path))
		{
			List<int> list = new List<int>();
			for (int i = 1; i < c.Length; i++)
			{
				list.Add(int.Parse(c[i]));
			}
			dic[int.Parse(c[0])] = list;
		}
		return dic;
	}

	/// <summary>
	/// Skill id to the ids that leave the offer pool once it is learned.
	/// </summary>
	public static Dictionary<int, List<int>> getSkillMask(string path)
	{
		return getLists(path);
	}

	/// <summary>
	/// Weight set id to its skill ids; an id listed twice is drawn twice as often.
	/// </summary>
	public static Dictionary<int, List<int>> getSkillWeight(string path)
	{
		return getLists(path);
	}

	/// <summary>
	/// Columns: id, name, content, tips, path (the codex icon). Ids run from 1 without gaps.
	/// </summary>
	public static Dictionary<int, SkillContent> getSkillContentt(string path)
	{
		Dictionary<int, SkillContent> dic = new Dictionary<int, SkillContent>();
		foreach (string[] c in getRows(path))
		{
			SkillContent content = new SkillContent();
			content.id = int.Parse(c[0]);
			content.name = c[1];
			content.content = c[2];
			content.tips = c[3];
			content.path = c[4];
			dic[content.id] = content;
		}
		return dic;
	}

	/// <summary>
	/// Level to the experience needed to reach the next level (CSV/exp: level, exp).
	/// </summary>
	public static Dictionary<int, float> getExpDictionary()
	{
		Dictionary<int, float> dic = new Dictionary<int, float>();
		foreach (string[] c in getRows("CSV/exp"))
		{
			dic[int.Parse(c[0])] = getFloat(c, 1, 0f);
		}
		return dic;
	}

	/// <summary>
	/// The nicknames for AI heroes and random names (CSV/name: one a line).
	/// </summary>
	public static List<string> getNameList()
	{
		List<string> list = new List<string>();
		foreach (string[] c in getRows("CSV/name"))
		{
			list.Add(c[0]);
		}
		return list;
	}

	/// <summary>
	/// Score thresholds in rising order with the share of players beaten at each (CSV/beat: score,
	/// ratio), for GameValues.m_beatList.
	/// </summary>
	public static List<BeatData> getBeatList()
	{
		List<BeatData> list = new List<BeatData>();
		foreach (string[] c in getRows("CSV/beat"))
		{
			BeatData data = new BeatData();
			data.score = int.Parse(c[0]);
			data.ratio = c[1];
			list.Add(data);
		}
		return list;
	}
}
