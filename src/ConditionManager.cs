using System.Collections.Generic;

/// <summary>
/// Unlock rules: the kill counters of the current match, the skin configurations (CSV/skin) and the
/// arena thresholds the start panel shows.
/// </summary>
public class ConditionManager : Singleton<ConditionManager>
{
	// Offline kills by the local player: all, of higher-level heroes, and within 300 s of the start.
	public int offLineBeatNum;
	public int offLineAboveMeBeatNum;
	public int offNSBeatNum;
	// Online kills and kills of higher-level heroes, set by the game-over panel.
	public int onLineBeatNum;
	public int onLineAboveMeBeatNum;

	private List<SkinItemConfig> m_skinList;

	public void clearBeatNum()
	{
		offLineBeatNum = 0;
		offLineAboveMeBeatNum = 0;
		offNSBeatNum = 0;
		onLineBeatNum = 0;
		onLineAboveMeBeatNum = 0;
	}

	/// <summary>
	/// Columns: id (player/skin/pp{id}), name, skinId (sprite), hp (in 25s), skillIds (one id or
	/// empty), skinDes, skinPrice, unlockConditions ("counter:number", empty for a free skin).
	/// </summary>
	public List<SkinItemConfig> getSkinConfigItem()
	{
		if (m_skinList == null)
		{
			m_skinList = new List<SkinItemConfig>();
			foreach (string[] c in LoadSkill.getRows("CSV/skin"))
			{
				SkinItemConfig item = new SkinItemConfig();
				item.id = int.Parse(c[0]);
				item.name = c[1];
				item.skinId = c[2];
				item.hp = int.Parse(c[3]);
				item.skillIds = c[4];
				item.skinDes = c[5];
				item.skinPrice = int.Parse(c[6]);
				item.unlockConditions = c[7];
				m_skinList.Add(item);
			}
		}
		return m_skinList;
	}

	/// <summary>
	/// Run at game over. A free skin is unlocked quietly; another one unlocks when its counter in
	/// this match reaches the number, which also lights the new-skin dot on the start panel.
	/// </summary>
	public void checkSkinIsUnlock()
	{
		foreach (SkinItemConfig item in getSkinConfigItem())
		{
			if (Singleton<UserDataManager>.Instance.getIsUnlockSkinId(item.id))
			{
				continue;
			}
			if (item.unlockConditions == string.Empty)
			{
				Singleton<UserDataManager>.Instance.setUnlockSkinId(item.id, true);
				continue;
			}
			string[] con = item.unlockConditions.Split(':');
			if (getBeatNum(con[0]) >= int.Parse(con[1]))
			{
				Singleton<UserDataManager>.Instance.setUnlockSkinId(item.id, true);
				Singleton<UserDataManager>.Instance.setIsNewSkinUnlock(true);
			}
		}
	}

	private int getBeatNum(string name)
	{
		switch (name)
		{
		case "offLineBeatNum":
			return offLineBeatNum;
		case "offLineAboveMeBeatNum":
			return offLineAboveMeBeatNum;
		case "offNSBeatNum":
			return offNSBeatNum;
		case "onLineBeatNum":
			return onLineBeatNum;
		case "onLineAboveMeBeatNum":
			return onLineAboveMeBeatNum;
		}
		return 0;
	}

	/// <summary>
	/// The thresholds of the start panel's lock view: the advanced arena needs a best score of 2500
	/// in the novice one, the full-fire arena 200 kills in the advanced one and the dark arena 300
	/// kills in the full-fire one (offline and online kills together).
	/// </summary>
	public bool checkUnlockTheArena(EArenaType type)
	{
		UserArenaOne[] list = Singleton<UserDataManager>.Instance.arenaData.arenaList;
		switch (type)
		{
		case EArenaType.eHeigh:
			return list[1].maxofflineScore >= 2500 || list[1].maxonlineScore >= 2500;
		case EArenaType.eHot:
			return list[2].killoffline + list[2].killonline >= 200;
		case EArenaType.eDark:
			return list[3].killoffline + list[3].killonline >= 300;
		}
		return false;
	}
}
