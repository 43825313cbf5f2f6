/*
 * Static helpers for Vector3 and Transform. Hermite and Berp apply Mathfx's float versions to each
 * axis on its own. SetX and NoY return a changed vector. The Transform extensions hand their work
 * to Utilityx.
 */
using UnityEngine;

public static class Vector3x {
	/// <summary>
	/// "No point": finite, so == and != against it behave, and far from any real position.
	/// </summary>
	public static readonly Vector3 Infinity = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
	
	public static Vector3 Hermite(Vector3 start, Vector3 end, float value){
		return new Vector3(Mathfx.Hermite(start.x, end.x, value),
						   Mathfx.Hermite(start.y, end.y, value),
						   Mathfx.Hermite(start.z, end.z, value));
	}
	
	public static Vector3 Berp(Vector3 start, Vector3 end, float value){
		return new Vector3(Mathfx.Berp(start.x, end.x, value),
						   Mathfx.Berp(start.y, end.y, value),
						   Mathfx.Berp(start.z, end.z, value));
	}
	
	public static Vector3 SetX(Vector3 v, float x){
		// v is a copy of the caller's struct, so only the returned value carries the new x.
		v.x = x;
		return v;
	}
	
	public static Vector3 NoY(this Vector3 v){
		// For example, (3, 2, 5) gives (3, 0, 5); the caller's vector keeps its y.
		v.y = 0;
		return v;
	}
	
	public static void SetVisibility(this Transform trans, bool visible){
		Utilityx.SetVisibility(trans, visible);
	}
	
	public static void SetColor(this Transform trans, Color color){
		Utilityx.SetColor(trans, color);
	}
	
	public static Transform FindTransform(this Transform trans, string name){
		return Utilityx.FindTransform(trans, name);
	}
	
	/// <summary>
	/// "S" for any count but 1.
	/// </summary>
	public static string Plural(this int count){
		return count == 1 ? "" : "S";
	}
}
