using UnityEngine;

/// <summary>
/// Stops game time while paused and gives back the time scale it had, slow motion included.
/// </summary>
public class PauseManager : SingletonScript<PauseManager>
{
	/// <summary>
	/// Raised with true on pausing and false on resuming.
	/// </summary>
	public static event System.Action<bool> pauseEvent;
	
	private bool paused;
	public bool Paused
	{
		get { return paused; }
	}
	
	private float timeScaleBeforePause = 1f;
	
	/// <summary>
	/// Pauses when running and resumes when paused.
	/// </summary>
	public void Pause()
	{
		paused = !paused;
		
		if (paused)
		{
			timeScaleBeforePause = Time.timeScale;
			Time.timeScale = 0f;
		}
		else
		{
			Time.timeScale = timeScaleBeforePause;
		}
		
		if (pauseEvent != null)
		{
			pauseEvent(paused);
		}
	}
	
	/// <summary>
	/// Drops a pause without giving back the time scale; the caller sets it.
	/// </summary>
	public void Reset()
	{
		if (!paused)
		{
			return;
		}
		
		paused = false;
		
		if (pauseEvent != null)
		{
			pauseEvent(false);
		}
	}
}
