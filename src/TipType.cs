/// <summary>
/// Tip kinds ETip_Skill and ETip_Defeat, numbered 0 and 1 in order.
/// </summary>
public enum TipType
{
	ETip_Skill,
	ETip_Defeat,
}
