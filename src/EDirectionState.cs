/// <summary>
/// Four directions; Up, value 0, is the default of an unset field.
/// </summary>
public enum EDirectionState
{
	Up,
	Down,
	Left,
	Right,
}
