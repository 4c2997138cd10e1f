/// <summary>
/// Food kinds: Exp (0, the default of an unset field) or HP (1).
/// </summary>
public enum EFoodType
{
	Exp,
	HP,
}
