/*
 * Holds the current arena type and per-arena tables, where an arena's integer value is its index,
 * so each table has five entries covering indices 0–4. The skill content and list path getters
 * fall back to the current arena when given eALL. Each path is the arena's CSV folder with a file
 * name appended.
 */
using UnityEngine;

public class AgeManager : Singleton<AgeManager> {
    public EArenaType arenaType = EArenaType.eLow;
    private string[] arenaTID = new string[]{string.Empty,"arena_low","arena_heigh","arena_hot","arena_dark"};

    public string[] arenaPath = new string[]{
        "CSV/",
        "CSV/arena_low/",
        "CSV/arena_heigh/",
        "CSV/arena_hot/",
        "CSV/arena_dark/"};
    private Color[] arenaColor = new Color[]{
        new Color(0.08627451f, 0.77254903f, 1f),
        new Color(0.08627451f, 0.77254903f, 1f),
        new Color(0.56078434f, 0.7647059f, 0.12156863f),
        new Color(0.99607843f, 0.73333335f, 0.105882354f),
        new Color(0.47843137f, 0.16470589f, 0.972549f)};
    private string[] arenaUnlockContent = new string[]{string.Empty,string.Empty,"初级竞技场达到10000分","高级竞技场达到20000分","火力全开竞技场在线模式击败200个敌人，或离线模式击败400个敌人"};
    public int onNetTimes = 2;

	/// <summary>
	/// Per-arena counts; getArenaTimes reads the entry of the current arena.
	/// </summary>
	public int[] arenaTimes = new int[]{1,1,1,1,1};
    public AgeManager()
    {
    }
    public void OnStart()
    {

    }
    /// <summary>
    /// With the current arena at index 2, this returns "CSV/arena_heigh/skillcontent".
    /// </summary>
    public string getSkillContentPath(EArenaType type = EArenaType.eALL)
    {
        if (type == EArenaType.eALL)
        {
            type = arenaType;
        }
        return arenaPath[(int)type] + "skillcontent";
    }
    public string getSkillListPath(EArenaType type = EArenaType.eALL)
    {
        if (type == EArenaType.eALL)
        {
            type = arenaType;
        }
        return arenaPath[(int)type] + "skill";
    }
    public string getSkillMaskPath()
    {
        return arenaPath[(int)arenaType] + "skillmask";
    }
    public string getSkillWeightPath()
    {
        return arenaPath[(int)arenaType] + "skillweight";
    }
    /// <summary>
    /// Passes on the unlock flag that UserDataManager stores for the arena.
    /// </summary>
    public bool getArenaUnlock(EArenaType type)
    {
        bool unlock = Singleton<UserDataManager>.Instance.getArenaUnlock(type);
        if (unlock == true)
        {
            return true;
        }
        return false;
    }
    public int getArenaTimes()
    {
        return arenaTimes[(int)arenaType];
    }
    public string getArenaTID()
    {
        return arenaTID[(int)arenaType];
    }
    public string getArenaTidByType(int type)
    {
        return arenaTID[type];
    }
    public string getArenaUnlockContent(int type)
    {
        return arenaUnlockContent[type];
    }
    public Color getArenaColor(int type)
    {
        return arenaColor[type];
    }
}
