/*
 * Replaces the music with a one-shot win or lose clip, restarting playback.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class MusicPlayer : MonoBehaviour {
	public AudioClip winClip, loseClip;

	public void didEnd(bool win) {
		AudioSource source = GetComponent<AudioSource>();
		source.Stop();
		source.clip = win ? winClip : loseClip;
		source.loop = false;
		source.Play();
	}
}
