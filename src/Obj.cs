/// <summary>
/// A food item: type 1 experience, 2 health.
/// </summary>
public class Obj
{
	public int id;
	public int type;
	public float x;
	public float y;
}
