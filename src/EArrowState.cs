/// <summary>
/// Whether the hand can fire; firing is enabled by default.
/// </summary>
public enum EArrowState
{
	Enable,
	Disable,
}
