using UnityEngine;

/// <summary>
/// Debug switches and logging; Log prints only while ifLog is set.
/// </summary>
public static class Debugger
{
	public static bool ifLog = false;
	public static bool ifShowGUI = false;
	public static bool ifStartUIShowTesting = false;

	public static void Log(string msg)
	{
		if (ifLog)
		{
			Debug.Log(msg);
		}
	}

	public static void LogError(string msg)
	{
		Debug.LogError(msg);
	}
}
