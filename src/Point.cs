/// <summary>
/// A server position (x, y = world x, z) and velocity in world units.
/// </summary>
public class Point
{
	public float x;
	public float y;
	public float vx;
	public float vy;
}
