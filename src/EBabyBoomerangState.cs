/// <summary>
/// The boomerang pet starts idle (None, the default).
/// </summary>
public enum EBabyBoomerangState
{
	None,
	Move,
	MoveEnd,
	Shoot,
}
