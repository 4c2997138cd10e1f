/// <summary>
/// A boomerang starts going forward (the default).
/// </summary>
public enum EBoomerangState
{
	Forward,
	Backward,
}
