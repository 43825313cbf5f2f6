/*
 * Holds inspector-set voice clip arrays for the ready and score cases named by Type.
 */
using UnityEngine;
using System;

public class VoiceManager : SingletonScript<VoiceManager>
{
	public enum Type
	{
		Ready,
		Score
	}
	
	public AudioClip[] readyClips;
	public AudioClip[] scoreClips;
	
	public AudioSource Play(Type type)
	{
		return null;
	}
}
