/// <summary>
/// A timed effect on a hero.
/// </summary>
public class Buff
{
	public int skillId;
	public long time;
}
