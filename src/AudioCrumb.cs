using UnityEngine;
using System;

/// <summary>
/// A clip with the volume to play it at.
/// </summary>
[Serializable]
public class AudioCrumb
{
	public AudioClip clip;
	public float volume = 1f;
	
	public void Play()
	{
		SingletonScript<AudioManager>.i.PlayClip(clip, volume, 1f);
	}
	
	/// <summary>
	/// Pitched by Time.timeScale, so the sound slows down with the game.
	/// </summary>
	public void PlayAtTimePitch()
	{
		SingletonScript<AudioManager>.i.PlayClip(clip, volume, Time.timeScale);
	}
}
