/// <summary>
/// A spike a hero left on the ground.
/// </summary>
public class Spike
{
	public long entityId;
	public long topEntityId;
	public float x;
	public float y;
	public int type;
	public long hit;
}
