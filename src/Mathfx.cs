using UnityEngine;

public class Mathfx {
	/// <summary>
	/// Eases in and out: slow at both ends.
	/// </summary>
	public static float Hermite(float start, float end, float value){
		return Mathf.Lerp(start, end, value * value * (3.0f - 2.0f * value));
	}
	
	/// <summary>
	/// Shoots past end, springs back and settles on it at value 1.
	/// </summary>
	public static float Berp(float start, float end, float value){
		value = Mathf.Clamp01(value);
		value = (Mathf.Sin(value * Mathf.PI * (0.2f + 2.5f * value * value * value)) * Mathf.Pow(1f - value, 2.2f) + value) * (1f + (1.2f * (1f - value)));
		return start + (end - start) * value;
	}
	
	/// <summary>
	/// Falls onto end and bounces on it a few times, each bounce lower, resting there at value 1.
	/// </summary>
	public static float Bounce(float start, float end, float value){
		value = Mathf.Clamp01(value);
		float t;
		if(value < 1f / 2.75f){
			t = 7.5625f * value * value;
		}
		else if(value < 2f / 2.75f){
			value -= 1.5f / 2.75f;
			t = 7.5625f * value * value + 0.75f;
		}
		else if(value < 2.5f / 2.75f){
			value -= 2.25f / 2.75f;
			t = 7.5625f * value * value + 0.9375f;
		}
		else{
			value -= 2.625f / 2.75f;
			t = 7.5625f * value * value + 0.984375f;
		}
		return start + (end - start) * t;
	}
	
	/// <summary>
	/// Eases in: slow at the start.
	/// </summary>
	public static float Coserp(float start, float end, float value){
		return Mathf.Lerp(start, end, 1.0f - Mathf.Cos(value * Mathf.PI * 0.5f));
	}
	
	/// <summary>
	/// Unclamped, so a value past 0..1 goes past start or end.
	/// </summary>
	public static float Lerp(float start, float end, float value){
		return ((1.0f - value) * start) + (value * end);
	}
	
	/// <summary>
	/// Goes from min to max and back as value grows by 1 each way.
	/// </summary>
	public static float PingPong(float min, float max, float value){
		return Mathf.Lerp(min, max, Mathf.PingPong(value, 1f));
	}
	
	/// <summary>
	/// Wraps value into 0..length-1; -1 gives length-1.
	/// </summary>
	public static int Repeat(int value, int length){
		return ((value % length) + length) % length;
	}
	
	/// <summary>
	/// Wraps value into min..max, both included; max + 1 gives min.
	/// </summary>
	public static int RepeatRange(int value, int min, int max){
		return min + Repeat(value - min, max - min + 1);
	}
	
	/// <summary>
	/// A random size between min and max, positive or negative with even odds.
	/// </summary>
	public static float RandomSign(float min, float max){
		float value = Random.Range(min, max);
		return Random.Range(0, 2) == 0 ? value : -value;
	}
	
	/// <summary>
	/// Index of the point nearest to pos; -1 when there are none.
	/// </summary>
	public static int FindClosestPoint(Vector3 pos, Vector3[] points){
		int closest = -1;
		float closestSqrDistance = Mathf.Infinity;
		
		for(int i = 0; i < points.Length; i++){
			float sqrDistance = (points[i] - pos).sqrMagnitude;
			if(sqrDistance < closestSqrDistance){
				closestSqrDistance = sqrDistance;
				closest = i;
			}
		}
		
		return closest;
	}
	
	/// <summary>
	/// Turns point about center by angle degrees, anticlockwise.
	/// </summary>
	public static Vector2 RotateAround(Vector2 point, Vector2 center, float angle){
		float rad = angle * Mathf.Deg2Rad;
		float cos = Mathf.Cos(rad);
		float sin = Mathf.Sin(rad);
		Vector2 d = point - center;
		return new Vector2(center.x + d.x * cos - d.y * sin, center.y + d.x * sin + d.y * cos);
	}
}
