/*
 * Holds fractal noise settings with default values as one serializable group of public fields.
 */
using System;
using UnityEngine;


[Serializable]
public class FractalNoiseParams
{
	public float h = 0.69f;
	public float lacunarity = 6.18f;
	public float octaves = 8.379f;
	public float offset = 0.75f;
	public float xScale = 1.0f;
	public float yScale = 1.0f;
	public float valueScale = 1.0f;
}
