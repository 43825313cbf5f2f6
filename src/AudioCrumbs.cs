using UnityEngine;
using System;

/// <summary>
/// Several takes of one sound; each Play picks one at random.
/// </summary>
[Serializable]
public class AudioCrumbs
{
	public AudioCrumb[] crumbs;
	
	public void Play()
	{
		if (crumbs.Length == 0) return;
		crumbs[UnityEngine.Random.Range(0, crumbs.Length)].Play();
	}
}
