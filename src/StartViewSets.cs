/*
 * Returns a random entry of cameraViewPairs. An empty array makes the index throw.
 */
using System;
using UnityEngine;

public class StartViewSets : MonoBehaviour 
{
    public CameraViewPair[] cameraViewPairs;

    public CameraViewPair GetRandomPair()
    {
        return cameraViewPairs[UnityEngine.Random.Range(0, cameraViewPairs.Length)];
    }
}
