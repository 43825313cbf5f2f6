/*
 * Moves a tracer along the children of pathTransform in name order while its trails and particles
 * emit. Play collects and sorts the children, turns the effects on and starts AnimateHelper.
 * AnimateHelper walks the tracer to each point at speed units per second, then calls OnComplete to
 * turn the effects off. Awake makes sure the effects start off.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class TracingPath : MonoBehaviour
{
    public Transform pathTransform;
    public Transform tracerTransform;

    public PigeonCoopToolkit.Effects.Trails.TrailRenderer_Base[] trails;
    public ParticleSystem[] particles;

    public float speed = 1f;

    List<Transform> pathList = new List<Transform>();
    private bool playing = false;

    void Awake()
    {
        foreach (var v in trails)
        {
            v.Emit = false;
        }
        foreach (var v in particles)
        {
            v.Stop();
        }
    }
    
    public void Play()
    {
        pathList.Clear();
        foreach (Transform t in pathTransform)
        {
            pathList.Add(t);
        }

        // Names are compared as strings, so "Point10" sorts before "Point2". Zero-padded names
        // keep the intended order.
        pathList.Sort(delegate(Transform a, Transform b)
        {
            return a.name.CompareTo(b.name);
        }
        );

        // At least one child is needed, because pathList[0] is read straight away.
        tracerTransform.position = pathList[0].position;

        foreach (var v in trails)
        {
            v.Emit = true;
        }
        foreach (var v in particles)
        {
            v.Play();
        }

        playing = true;
        // A trace still running is stopped, so only the new one moves the tracer.
        StopAllCoroutines();
        StartCoroutine(AnimateHelper());
    }

    IEnumerator AnimateHelper()
    {
        tracerTransform.position = pathList[0].position;

        for (int i = 0; i < pathList.Count; i++)
        {
            Vector3 target = pathList[i].position;
            while (true)
            {
                float dist = (tracerTransform.position - target).sqrMagnitude;
                tracerTransform.position = Vector3.MoveTowards(tracerTransform.position, target, speed * Time.deltaTime);
                // The squared distance is taken before the move. A point therefore counts as
                // reached on the frame after the tracer arrives, or at once if it was already
                // within about 0.03 units.
                if (dist < .001f)
                {
                    break;
                }

                yield return null;
            }
        }

        OnComplete();
    }

    void OnComplete()
    {
        foreach (var v in trails)
        {
            v.Emit = false;
        }
        foreach (var v in particles)
        {
            v.Stop();
        }
        playing = false;
    }

    [ContextMenu("Play")]
    private void PlayTest()
    {
        Play();
    }

}
