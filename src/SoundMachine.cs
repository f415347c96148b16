using System.Collections;
using UnityEngine;

/// <summary>
/// Holds the music track and the effect sounds, which are played by number.
/// </summary>
public class SoundMachine : MonoBehaviour {
	public AudioSource MusicTrack;
	public AudioSource[] sounds;

	private float[] stopTimes;

	public void StartExternalSoundPlay(int sound) {
		AudioSource source = GetSound(sound);
		if (source) {
			source.Play();
		}
	}

	/// <summary>
	/// Plays the sound for the given seconds of real time, so a slowed game does not stretch it.
	/// </summary>
	public void StartExternalTimedSoundPlay(int sound, float time) {
		AudioSource source = GetSound(sound);
		if (!source) {
			return;
		}
		if (stopTimes == null || stopTimes.Length != sounds.Length) {
			stopTimes = new float[sounds.Length];
		}
		stopTimes[sound] = Time.realtimeSinceStartup + time;
		source.Play();
		StartCoroutine(StopLater(sound));
	}

	private IEnumerator StopLater(int sound) {
		// A later call for the same sound moves the stop time on.
		while (Time.realtimeSinceStartup < stopTimes[sound]) {
			yield return null;
		}
		if (sounds[sound]) {
			sounds[sound].Stop();
		}
	}

	private AudioSource GetSound(int sound) {
		if (sounds == null || sound < 0 || sound >= sounds.Length) {
			return null;
		}
		return sounds[sound];
	}
}
