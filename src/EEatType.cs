/// <summary>
/// What was eaten: EXP (0, the default of an unset field) or HP (1).
/// </summary>
public enum EEatType
{
	EXP,
	HP,
}
