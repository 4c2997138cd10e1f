/// <summary>
/// A pet's last shot: angle and server time.
/// </summary>
public class Atk
{
	public float angle;
	public long atkTime;
}
