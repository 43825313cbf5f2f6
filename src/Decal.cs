/*
 * Holds the four world-space corners of one decal quad, filled in by Decals.
 */
using UnityEngine;

public class Decal
{
	public Vector3[] corners=new Vector3[4];
}
