/*
 * Adds its own AudioSource at Awake, can follow a camera and match pitch to time scale each frame,
 * and disables itself once playback stops.
 */
using UnityEngine;

public class AudioPlayer : MonoBehaviour
{	
	public bool           pitchShift = false;
	public Camera         followCamera;
	
	private AudioSource   audioSource;
	
	public AudioSource AudioSource
	{
		get
		{ 
			return audioSource; 
		}
	}
	
	void Awake ()
	{
		audioSource = gameObject.AddComponent(typeof(AudioSource)) as AudioSource;

		audioSource.clip = null;
		audioSource.playOnAwake = false;

		audioSource.maxDistance = 100f;
		audioSource.minDistance = 50f;
		audioSource.dopplerLevel = 0f;
	}

	void OnEnable ()
	{
		if (audioSource)
		{
			audioSource.enabled = true;
		}
	}

	void OnDisable ()
	{
		audioSource.clip = null;

		audioSource.enabled = false;
	}

	void LateUpdate ()
	{	
		if ( pitchShift )
		{
			// Pitch follows Time.timeScale, so slowed time lowers the pitch.
			audioSource.pitch = Time.timeScale;
		}
		
		if ( followCamera != null )
		{
			transform.position = followCamera.transform.position;
			transform.rotation = followCamera.transform.rotation;
		}
		
		// Turns this component off once nothing is playing; enabling it again also re-enables the
		// source.
		if ( !audioSource.isPlaying )
		{
			this.enabled = false;
		}
	}
}
