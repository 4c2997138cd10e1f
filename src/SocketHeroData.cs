/*
 * Holds one hero's state as the server sends it, as plain public fields with no behaviour of its
 * own.
 */
using System.Collections.Generic;

/// <summary>
/// One hero as the server sends it.
/// </summary>
public class SocketHeroData
{
	public long entityId;
	public int userId;
	public string nickName;
	public float hp;
	public float hpMax;
	public int level;
	public float exp;
	public int moving;
	public long eTime;
	public int fightNum;
	public int topFightNum;
	public int skinId;
	public Point point;
	/// <summary>
	/// The last attack's aim axis and the server time it was made.
	/// </summary>
	public Skill skill;
	public List<int> skillList;
	public List<Buff> buffs;
	public List<Baby> babys;
}
