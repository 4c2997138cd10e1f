using LitJson;

/// <summary>
/// JsonData.Contains(key) as NetClassData calls it: true when the object has that key.
/// </summary>
public static class JsonDataExtension
{
	public static bool Contains(this JsonData data, string key)
	{
		return data.ContainsKey(key);
	}
}
