// Stand-in for the Umeng analytics SDK: Umeng.Analytics writes each call to the log.
using UnityEngine;

namespace Umeng
{
	public static class Analytics
	{
		public static string AppKey = "local";
		public static string ChannelId = "local";

		public static void onResume(string appKey, string channelId) { Debug.Log("Umeng onResume " + appKey + " " + channelId); }
		public static void onPause() { Debug.Log("Umeng onPause"); }
		public static void onKillProcess() { Debug.Log("Umeng onKillProcess"); }
		/// <summary>
		/// Events only go to the Unity log here; the Umeng SDK records them for its analytics
		/// service.
		/// </summary>
		public static void Event(string eventId) { Debug.Log("Umeng event " + eventId); }
		public static void Event(string eventId, string label) { Debug.Log("Umeng event " + eventId + " " + label); }
		public static void FinishLevel(string level) { Debug.Log("Umeng finish level " + level); }
	}
}
