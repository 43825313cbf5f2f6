/*
 * Serializable set of inspector references: the transforms and particle system that make up one
 * dunk circle.
 */
using UnityEngine;

[System.Serializable]
public class DunkCircle
{
	public Transform mainCircle;
	public Transform movingCircle;
	public Transform background;
	public Transform failTransform;
	public ParticleSystem particles;
}
