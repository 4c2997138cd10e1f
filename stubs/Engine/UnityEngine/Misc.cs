// Stand-in for the Unity engine: Input (no devices), Application and SystemLanguage.
using System;

namespace UnityEngine
{
	public enum KeyCode { A = 97, D = 100, S = 115, W = 119 }

	public static class Input
	{
		public static Vector3 mousePosition => Vector3.zero;
		public static bool GetKey(KeyCode key) => false;
	}

	public enum SystemLanguage { English = 10, ChineseSimplified = 40 }

	public static class Application
	{
		public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);
	}
}
