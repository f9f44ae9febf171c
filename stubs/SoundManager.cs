// Stand-in for the sound asset's SoundManager (the phone's sound): prints what would sound.
using System;
using UnityEngine;

public static class SoundManager {
	public static void PlayImmediately (AudioClip clip, bool loop, Action callback = null) {
		Debug.Log("Music: " + clip.name + (loop ? " (loop)" : ""));
	}

	public static void PlaySFX (AudioClip clip) { Debug.Log("Sound: " + clip.name); }
	public static void Pause () { Debug.Log("Music paused"); }
	public static void UnPause () { Debug.Log("Music resumed"); }
}
