using UnityEngine;

/// <summary>
/// Maps t in 0..1 to 0..1 along the chosen curve: In starts slow, Out ends slow, InOut does both.
/// </summary>
public class Easing {
	public static float EaseIn(float t, EasingType type){
		switch(type){
			case EasingType.Sine: return 1f - Mathf.Cos(t * Mathf.PI * 0.5f);
			case EasingType.Quadratic: return t * t;
			case EasingType.Cubic: return t * t * t;
			case EasingType.Quartic: return t * t * t * t;
			case EasingType.Quintic: return t * t * t * t * t;
			default: return t;
		}
	}
	
	public static float EaseOut(float t, EasingType type){
		return 1f - EaseIn(1f - t, type);
	}
	
	public static float EaseInOut(float t, EasingType type){
		return t < 0.5f ? EaseIn(t * 2f, type) * 0.5f : 1f - EaseIn((1f - t) * 2f, type) * 0.5f;
	}
}
