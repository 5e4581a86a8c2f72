/*
 * Plays a clip on an AudioSource; the second method does nothing while that source plays.
 */
using UnityEngine;

public class SanUtils
{
	public static void PlaySound(AudioClip clip, AudioSource source)
	{
		source.clip = clip;
		source.Play();
	}

	public static void PlaySoundIfNotPlaying(AudioClip clip, AudioSource source)
	{
		if (!source.isPlaying)
			PlaySound(clip, source);
	}
}
