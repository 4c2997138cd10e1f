/// <summary>
/// Sends the game's analytics events through the Umeng SDK; the event id is the GAEventType name.
/// </summary>
public class UmengUtils
{
	public static UmengUtils m_builder = new UmengUtils();

	public void SendMessageByID(GAEventType type)
	{
		Umeng.Analytics.Event(type.ToString());
	}

	public void SendMessageByID(GAEventType type, string label)
	{
		Umeng.Analytics.Event(type.ToString(), label);
	}

	public void SendEndLevel(int level)
	{
		Umeng.Analytics.FinishLevel(level.ToString());
	}
}
