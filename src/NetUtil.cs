using System;
using System.Text.RegularExpressions;

public static class NetUtil
{
	/// <summary>
	/// The client clock in milliseconds since 1970 (UTC).
	/// </summary>
	public static long GetTimeStamp()
	{
		return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
	}

	/// <summary>
	/// Keeps only letters, digits and '_' in a nickname, so no markup or separator gets through.
	/// </summary>
	public static string replaceSpecialString(string str)
	{
		return Regex.Replace(str, @"[^\w]", "");
	}
}
