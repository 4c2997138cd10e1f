/// <summary>
/// Six arrow directions; Forward, value 0, is the default of an unset field.
/// </summary>
public enum EArrowDirectionType
{
	Forward,
	Backward,
	Up,
	Down,
	ForwardUp,
	ForwardDown,
}
