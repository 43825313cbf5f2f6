using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Plays one-shot sounds on a pool of AudioPlayers kept as children; a player is free again once
/// it has disabled itself at the end of its clip.
/// </summary>
public class AudioManager : SingletonScript<AudioManager>
{
	private List<AudioPlayer> players = new List<AudioPlayer>();
	
	/// <summary>
	/// Plays at the main camera, following it, so the sound is heard at full volume.
	/// </summary>
	public AudioPlayer PlayClip(AudioClip clip, float volume = 1f, float pitch = 1f)
	{
		AudioPlayer player = FreePlayer();
		player.followCamera = Camera.main;
		Play(player, clip, volume, pitch);
		return player;
	}
	
	public AudioPlayer PlayClipAtPosition(AudioClip clip, Vector3 position, float volume, float pitch)
	{
		AudioPlayer player = FreePlayer();
		player.followCamera = null;
		player.transform.position = position;
		Play(player, clip, volume, pitch);
		return player;
	}
	
	/// <summary>
	/// Runs on unscaled time, so slow motion does not draw the fade out.
	/// </summary>
	public void FadeClipVolume(AudioSource source, float from, float to, float length)
	{
		StartCoroutine(FadeClipVolumeHelper(source, from, to, length));
	}
	
	private IEnumerator FadeClipVolumeHelper(AudioSource source, float from, float to, float length)
	{
		float timer = 0f;
		
		while (timer < length && source)
		{
			source.volume = Mathf.Lerp(from, to, timer / length);
			timer += Time.unscaledDeltaTime;
			yield return null;
		}
		
		if (source)
		{
			source.volume = to;
		}
	}
	
	private AudioPlayer FreePlayer()
	{
		players.RemoveAll(p => p == null);
		
		foreach (AudioPlayer p in players)
		{
			if (!p.enabled)
			{
				return p;
			}
		}
		
		GameObject go = new GameObject("AudioPlayer");
		go.transform.parent = transform;
		AudioPlayer player = go.AddComponent<AudioPlayer>();
		players.Add(player);
		return player;
	}
	
	private void Play(AudioPlayer player, AudioClip clip, float volume, float pitch)
	{
		player.enabled = true;
		player.AudioSource.clip = clip;
		player.AudioSource.volume = volume;
		player.AudioSource.pitch = pitch;
		player.AudioSource.Play();
	}
}
