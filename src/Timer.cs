/*
 * Counts down five seconds once, showing whole seconds, and raises timerExpiredEvent on the frame
 * the count drops to zero.
 */
using UnityEngine;
using System;

public class Timer : MonoBehaviour {

    public static event Action timerExpiredEvent;
    public GameObject body;
    public CCText text;
    float timeLeft = 5f;

	// Update is called once per frame
	void Update ()
    {
        if (timeLeft > 0)
        {
            timeLeft -= Time.deltaTime;
            // The n0 format rounds, so 4.6 s shows as 5.
            text.Text = timeLeft.ToString("n0");

            if (timeLeft <= 0f && timerExpiredEvent != null)
            {
                timerExpiredEvent();
            }
        }
	}
}
