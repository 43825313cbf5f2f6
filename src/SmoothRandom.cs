/*
 * Produces slowly varying values in [0, 1] by sampling one shared FractalNoise at a time-based
 * coordinate. Speed scales how fast the coordinate advances.
 */
using UnityEngine;

public class SmoothRandom {
	
	private static FractalNoise s_Noise;
	
	public static Vector3 GetVector3 (float speed)
	{
		float t = Time.time * 0.01f * speed;

		Vector3 r;
		r.x = Get().HybridMultifractal(t, 15.73F, 0.58F);
		r.y = Get().HybridMultifractal(t, 63.94F, 0.58F);
		r.z = Get().HybridMultifractal(t, 0.2f, 0.58F);
		// Rescales and clamps the samples. For example, a raw sample of 0.3 becomes 0.5, samples
		// above 0.6 clamp to 1, and negative samples clamp to 0.
		r /= 0.6f;
		r = new Vector3 ( Mathf.Clamp01(r.x), Mathf.Clamp01(r.y), Mathf.Clamp01(r.z) );
		return r;
	}
	
	/// <summary>
	/// Gets a smooth randomized value between 0 and 1.
	/// </summary>
	/// <returns>
	/// The get.
	/// </returns>
	/// <param name='speed'>
	/// Speed.
	/// </param>
	public static float Get (float speed)
	{
		float t = Time.time * 0.01f * speed;

		float r;
		r = Get().HybridMultifractal(t, 15.7F, 0.58F);
		r /= 0.6f;
		r = Mathf.Clamp01(r);
		
		return r;
	}
	
	private static FractalNoise Get()
	{
		// The noise is built on first use and reused by every later call.
		if (s_Noise == null)
		{
			s_Noise = new FractalNoise(1.27F, 2.04F, 8.36f);
		}
		return s_Noise;
	}
}
