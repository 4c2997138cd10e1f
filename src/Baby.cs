/// <summary>
/// A hero's pet as the server sends it.
/// </summary>
public class Baby
{
	public int entityId;
	public long topEntityId;
	public int skillId;
	public Point point;
	public Atk atk;
}
