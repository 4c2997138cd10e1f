/// <summary>
/// The match room from the pairing reply.
/// </summary>
public class Room
{
	public int roomId;
	public int state;
	public int aliveNumber;
	public int level;
	public int number;
	public long createTime;
	public long beginTime;
	public int roomMap;
}
