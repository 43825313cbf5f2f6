using UnityEngine;
using System;

/// <summary>
/// min may be above max; Lerp then runs downwards.
/// </summary>
[Serializable]
public class Rangef {
	public float min;
	public float max;
	
	public Rangef(float min, float max){
		this.min = min;
		this.max = max;
	}
	
	/// <summary>
	/// Unclamped: t past 0..1 goes past min or max.
	/// </summary>
	public float Lerp(float t){
		return min + (max - min) * t;
	}
	
	public float Clamp(float value){
		return Mathf.Clamp(value, min, max);
	}
}
