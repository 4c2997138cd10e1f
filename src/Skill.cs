/// <summary>
/// A hero's last attack: aim axis and server time.
/// </summary>
public class Skill
{
	public float moveX;
	public float moveY;
	public long skillTime;
}
