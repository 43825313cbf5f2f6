/*
 * Plays background music through the AudioSource found at "Audio/Music", looked up again in Start
 * and after each level load. The on/off preference is kept in PlayerPrefs under "Music" (1 on, 0
 * off), read in Awake and flipped by Toggle, which also stops or restarts playback. PlayMusic maps
 * a track to a clip, and PlayTrack plays any clip at 0.6 volume. FadeVolume runs a per-frame
 * coroutine. Only PlayMusic looks up a missing source itself.
 */
using UnityEngine;
using System.Collections;

public class MusicManager : SingletonScript<MusicManager>
{
	
	public AudioClip titleTrack;
	public AudioClip gameTrack;
	public AudioClip storeTrack;
	private AudioSource musicSource;
	
	
	// Preference on music
	private bool musicOn = true;
	
	// Returns the flag that determines if the music is on or off
	public bool MusicOn
	{
		get { return musicOn; }
	}
	
	public AudioSource MusicSource
	{
		get { return musicSource; }
	}
	
    // Use this for initialization
    void Awake()
    {
		musicOn = PlayerPrefs.GetInt("Music", 1) == 1;
	}
	
    public override void OnLevelWasLoaded()
    {
		GrabAudioSource();
	}
	
	void Start()
	{
		GrabAudioSource();
	}
	
	void GrabAudioSource()
	{
		GameObject source = GameObject.Find("Audio/Music");
		
        if (source == null)
        {
            Debug.Log("Unable to find music source!");
            return;
        }

		musicSource = source.GetComponent<AudioSource>();
		
		musicSource.clip = titleTrack;
		musicSource.volume = 0.4f;
	}
	
	public void Toggle()
	{
		if(this.musicOn)
		{
			this.musicOn = false;
			PlayerPrefs.SetInt("Music", 0);
			musicSource.Stop();
		}
		else
		{
			this.musicOn = true;
			PlayerPrefs.SetInt("Music", 1);
			musicSource.Play();
			musicSource.volume = 0.4f;
		}
	}
	
	public void StopMusic()
	{
		musicSource.Stop();
	}
	
	public void PlayMusic(MusicTrack track)
	{
		AudioClip clip = titleTrack;
		
		switch(track)
		{
		case MusicTrack.Title:
			clip = titleTrack;
			break;
		case MusicTrack.Game:
			clip = gameTrack;
			break;
		case MusicTrack.Store:
			clip = storeTrack;
			break;
		default:
			clip = gameTrack;
			break;
		}
		
		if(musicSource == null)
		{
			GrabAudioSource();
		}
		
		if(!musicOn) return;
		
		// Restarts only if nothing is playing or a different clip is playing, so asking for the
		// current clip never restarts it.
		if((clip != musicSource.clip && (musicSource.isPlaying)) || !(musicSource.isPlaying))
		{
			musicSource.clip = clip;
			musicSource.Play();
		}		
	}
	
	public void PlayTrack(AudioClip track)
	{
		if(!musicOn) return;
		
		if(!(musicSource.isPlaying))
		{
			musicSource.Stop();
		}
		
		musicSource.volume = 0.6f;
		musicSource.clip = track;
		musicSource.Play();
	}
	
	public void FadeVolume(float start, float end, float length)
	{
		StartCoroutine(FadeVolumeHelper(start, end, length));
	}
	
	IEnumerator FadeVolumeHelper(float start, float end, float length)
	{
		float timer = 0.0f;
		while(timer < length)
		{
			// Example: start 0.4, end 0, length 2; at timer 1 the volume is 0.2.
			musicSource.volume = Mathf.Lerp(start, end, timer/length);
			timer += Time.deltaTime;
			yield return null;
		}
		// The loop stops before timer/length reaches 1, so the exact end value is set here.
		musicSource.volume = end;
	}
}
