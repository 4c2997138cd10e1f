using System.Text;
using LitJson;

/// <summary>
/// Parses a socket snapshot: the two bytes "Da", then the JSON of the snapshot.
/// </summary>
public class NetByteClassData
{
	public static HerosList getHerosListNew(byte[] data, int len)
	{
		JsonData json = JsonMapper.ToObject(Encoding.UTF8.GetString(data, 2, len - 2));
		HerosList list = NetClassData.getHerosList(json);
		list.codeData.code = (int)json["code"];
		list.codeData.content = (string)json["content"];
		Singleton<TempNetData>.Instance.serverTime = long.Parse(json["time"].ToString());
		return list;
	}
}
