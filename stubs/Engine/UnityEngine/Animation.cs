// Stand-in for the Unity engine: audio and animation parts that hold state (AudioSource, AudioClip, Animation, AnimationClip, Animator).
using System;

namespace UnityEngine
{
	public enum AudioRolloffMode { Logarithmic, Linear, Custom }
	public enum AudioSourceCurveType { CustomRolloff }

	public class AudioClip : Object
	{
		public float length = 1f;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool playOnAwake = true, loop, mute;
		public float volume = 1f, minDistance = 1f, maxDistance = 500f, spatialBlend;
		public AudioRolloffMode rolloffMode;
		/// <summary>
		/// Play and Stop do nothing here, whereas Unity's AudioSource starts and stops the clip's
		/// sound.
		/// </summary>
		public void Play() { }
		public void Stop() { }
		public void SetCustomCurve(AudioSourceCurveType type, AnimationCurve curve) { }
		public static void PlayClipAtPoint(AudioClip c, Vector3 position) { }
	}

	public class AnimationClip : Object
	{
		public float length;
	}

	// Clips come from the data: "clips": [ { "name": "run", "length": 0.5 } ]; the first is the default one.
	public class Animation : Behaviour
	{
		public AnimationClip[] clips = new AnimationClip[0];
		[NonSerialized] AnimationClip playing;
		[NonSerialized] double started;

		public AnimationClip GetClip(string name) => Array.Find(clips, c => c.name == name);
		public bool Play() => Begin(clips.Length > 0 ? clips[0] : null);
		public bool Play(string name) => Begin(GetClip(name));
		bool Begin(AnimationClip c) { if (c == null) return false; playing = c; started = Time.now; return true; }
		public void Stop() => playing = null;
		public bool isPlaying => playing != null && Time.now - started < playing.length;
		public bool IsPlaying(string name) => isPlaying && playing.name == name;
	}

	public class Animator : Behaviour
	{
		public float speed = 1f;
		[NonSerialized] public string state;
		/// <summary>
		/// Play only records the state name here; Unity's Animator also moves to that state and
		/// runs it.
		/// </summary>
		public void Play(string stateName) => state = stateName;
	}
}
