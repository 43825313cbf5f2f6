/*
 * Runs a reaction test. Begin resets the counters and, after a random 0.2–0.6 second delay, shows
 * pressRenderer and adds up real time until a tap or Space. End averages that time over the events
 * fired, hides the renderer and reports success below 0.4 seconds.
 */
using UnityEngine;
using System.Collections;

public class TimeActionManager : SingletonScript<TimeActionManager>
{
  public Renderer pressRenderer;
  int eventsFired;
  float totalTimeOff;
  
  void Start()
  {
    pressRenderer.enabled = false;
  }
  
  public void Begin()
  {
    eventsFired = 0;
    totalTimeOff = 0;
    StartCoroutine("ActionHelper");
  }
  
  IEnumerator ActionHelper()
  {
    yield return new WaitForSeconds(Random.Range(0.2f, 0.6f));

    eventsFired ++;
    pressRenderer.enabled = true;
    while (!Inputx.InputDown() && !Input.GetKeyDown(KeyCode.Space))
    {
      // Unscaled time measures the delay in real time, even when game time is slowed or paused.
      totalTimeOff += Time.unscaledDeltaTime;
      yield return true;
    }
    pressRenderer.enabled = false;
  }
  
  public bool End()
  {
    // Each Begin fires one event, so a 0.35 second response gives success.
    float averageTimeOff = totalTimeOff / eventsFired;
    bool success = averageTimeOff < 0.4f;
    Debug.Log("Time off: " + averageTimeOff);
    StopCoroutine("ActionHelper");
    pressRenderer.enabled = false;
    return success;
  }
}
