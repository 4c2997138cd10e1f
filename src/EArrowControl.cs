/// <summary>
/// An arrow stands until it is launched with setState(Move).
/// </summary>
public enum EArrowControl
{
	Stand,
	Move,
}
