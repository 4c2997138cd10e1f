/*
 * Plays one-shot sound effects loaded from Resources under a "Sound/" prefix, caching each loaded
 * clip by its full path so later plays skip the load. playSound spawns a temporary object carrying
 * an AudioSource and an AutoDestroy timed to the clip length, while playButton uses
 * PlayClipAtPoint instead. Both play only when SoundManager.getSound() returns true, and both call
 * checkSound first, because the dictionary indexer throws on a missing key.
 */
using UnityEngine;
using System.Collections.Generic;

public class AudioManager : Singleton<AudioManager> {

	private Dictionary<string, AudioClip> m_soundList = new Dictionary<string, AudioClip> ();

	public void playSound (string sound, Transform player, float volume = 0.5f) {
		sound = "Sound/" + sound;
		checkSound (sound);
		if (Singleton<SoundManager>.Instance.getSound () && player != null) {
			// Sources more than 10 units from GameValues.player are not played at all.
			if (Vector3.Distance(player.localPosition, Singleton<GameValues>.Instance.player.transform.localPosition) > 10.0f) {
				return ;
			}
			// Objects with no PlayerEvent, or whose playerType is not ePlayer, play at half
			// volume, so the default 0.5 becomes 0.25.
			if (!player.GetComponent<PlayerEvent>() || player.GetComponent<PlayerEvent>().playerType != EPlayerType.ePlayer) {
				volume *= 0.5f;
			}

			GameObject soundObj = new GameObject ();
			soundObj.name = sound;

			AutoDestroy auto = soundObj.AddComponent<AutoDestroy>();
			// The object lives exactly as long as the clip, so it is removed once the clip has
			// played through.
			auto.destroyTime = m_soundList[sound].length;

			AudioSource source = soundObj.AddComponent<AudioSource> ();
			source.transform.position = player.localPosition;
			source.clip = m_soundList[sound];
			source.playOnAwake = true;
			source.loop = false;
			source.minDistance = 0;
			source.maxDistance = 10;
			source.volume = volume;
			source.spatialBlend = 0;
			source.rolloffMode = AudioRolloffMode.Custom;
			source.SetCustomCurve (AudioSourceCurveType.CustomRolloff, new AnimationCurve (
				new Keyframe (0, 1, 0, -0.5f),
				new Keyframe (1.7f, 0.5f, -0.2f, -0.15f),
				new Keyframe (10, 0, 0, 0)));
			source.Play ();
		}
	}

	private void checkSound (string sound) {
		if (!m_soundList.ContainsKey(sound)) {
			AudioClip file = (AudioClip)Resources.Load(sound);
			m_soundList.Add(sound, file);
		}
	}

	// 播放button音效
	public void playButton () {
		if (Singleton<SoundManager>.Instance.getSound ()) {
			string button = "Sound/button";
			checkSound (button);
			AudioSource.PlayClipAtPoint(m_soundList[button], Vector3.zero);
		}
	}
}
