using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Plays a queue of camera moves on this object. The three lists are parallel, so index 0 of each
/// describes the current segment. Queue at least one transform before calling Play.
/// </summary>
public class SweepTransform : SingletonScript<SweepTransform>
{
    private bool running;
    private List<Transform> transformList = new List<Transform>();
    private List<bool> jumpList = new List<bool>();
    private List<float> timeList = new List<float>();

    public bool Running
    {
        get
        {
            return running;
        }
    }

    /// <summary>
    /// Appends one segment. With jump set, the object snaps to t first and then holds there for
    /// time seconds. Otherwise it blends from wherever the previous segment ended.
    /// </summary>
    public void QueueTransform(Transform t, float time, bool jump)
    {
        transformList.Add(t);
        timeList.Add(time);
        jumpList.Add(jump);
    }

    public void Play()
    {
        running = true;
        StartCoroutine("RunHelper");
    }

    /// <summary>
    /// Clears every queued segment, so the next Play needs a fresh queue.
    /// </summary>
    public void Stop()
    {
        StopCoroutine("RunHelper");
        transformList.Clear();
        timeList.Clear();
        jumpList.Clear();
        running = false;
    }

    private IEnumerator RunHelper()
    {
        //Important that we grab this before the loop executes
        Vector3 lastPosition = transformList[0].position;
        Quaternion lastRotation = transformList[0].rotation;

        while (transformList.Count > 0)
        {
            float timer = 0;
            float length = timeList[0];

            if (jumpList[0])
            {
                transform.position = transformList[0].position;
                transform.rotation = transformList[0].rotation;
                lastPosition = transformList[0].position;
                lastRotation = transformList[0].rotation;
            }

            while (timer < length)
            {
                // A destroyed target ends the sweep and clears the remaining queue, so the next
                // Play does not start from a dead transform.
                if (transformList.Count == 0 || transformList[0] == null)
                {
                    Debug.Log("transforms are dead, bailing");
                    transformList.Clear();
                    timeList.Clear();
                    jumpList.Clear();
                    running = false;
                    yield break;
                }
                transform.position = Vector3.Lerp(lastPosition, transformList[0].position, timer / length);
                transform.rotation = Quaternion.Slerp(lastRotation, transformList[0].rotation, timer / length);
                // Unscaled time makes segment lengths count real seconds. At timeScale 0.5, or
                // paused at 0, a 2 s segment still takes about 2 s.
                timer += Time.unscaledDeltaTime;
                yield return null;
            }

            transformList.RemoveAt(0);
            jumpList.RemoveAt(0);
            timeList.RemoveAt(0);

            // timer/length stays below 1 inside the loop, so the next segment starts from the
            // actual position, which can fall just short of the target.
            lastPosition = transform.position;
            lastRotation = transform.rotation;
        }

        running = false;
    }
}
