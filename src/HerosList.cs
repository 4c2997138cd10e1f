using System.Collections.Generic;

/// <summary>
/// One server snapshot: heroes, food, spikes, the room and the message's code.
/// </summary>
public class HerosList
{
	public List<SocketHeroData> heros;
	public List<Obj> objs;
	public List<Spike> spikes;
	public Room room;
	public long enterRoomTime;
	public CodeData codeData = new CodeData();
}
