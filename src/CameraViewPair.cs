/*
 * Serializable pair of start and end transforms with a float time.
 */
using UnityEngine;

[System.Serializable]
public struct CameraViewPair
{
	public Transform start;
	public Transform end;
	public float time;
}
