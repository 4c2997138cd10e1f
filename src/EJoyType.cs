/// <summary>
/// Which joysticks are held: none, the move one, the arrow one, or both.
/// </summary>
public enum EJoyType
{
	eNone,
	eOnlyMove,
	eOnlyRotate,
	eMoveRotate,
}
