using UnityEngine;

public class Matrix4x4x {
	
	/// <summary>
	/// Translate matrix at the specified position.
	/// </summary>
	/// <param name='position'>
	/// Position.
	/// </param>
	public static Matrix4x4 Translate( Vector3 position ) {
		Matrix4x4 mat = Matrix4x4.identity;
		// Unity's Matrix4x4 indexer is column-major, so indices 12 to 14 form the translation
		// column.
		mat[12] = position.x;
		mat[13] = position.y;
		mat[14] = position.z;
		return mat;
	}
	
	public static Matrix4x4 Rotate( Quaternion rotation ) {
		return Quaternionx.QuaternionToMatrix4x4(rotation);
	}
	
	public static Matrix4x4 Scale( Vector3 scale ) {
		Matrix4x4 mat = Matrix4x4.identity;
		// Indices 0, 5 and 10 are the diagonal entries.
		mat[0] = scale.x; mat[5] = scale.y; mat[10] = scale.z;
		return mat;
	}
	
	/// <summary>
	/// Scales the vector at its origin.
	/// </summary>
	/// <returns>
	/// The at origin.
	/// </returns>
	/// <param name='origin'>
	/// Origin.
	/// </param>
	/// <param name='scale'>
	/// Scale.
	/// </param>
	public static Matrix4x4 ScaleAtOrigin(Vector3 origin, Vector3 scale) {
		// Products apply right to left: points move by -origin, scale, then move back, so origin
		// stays fixed.
		Matrix4x4 mat = Matrix4x4.identity;
		//1. Transpose coordinate system to origin point, apply scale.
		mat *= Translate(origin);
		//2. Scale
		mat *= Matrix4x4.Scale (scale);
		//3. Transpose coordinate system back to original position.
		return mat * Translate (origin * -1.0f);
	}
	
	public static Matrix4x4 RotateAtOrigin(Vector3 origin, Quaternion rotation) {
		Matrix4x4 mat = Matrix4x4.identity;
		//1. Transpose coordinate system to origin point, apply rotation.
		mat *= Translate(origin);
		//2. Rotate
		mat *= Rotate (rotation);
		//3. Transpose coordinate system back to original position.
		return mat * Translate (origin * -1.0f);
	}
	
	public static Matrix4x4 CropMatrix(Rect r, Rect cameraPixelRect) {
		Matrix4x4 mat = Matrix4x4.identity;
		
		// From here r.x and r.y hold the rect centre rather than its corner.
		r.x += r.width * 0.5f;
		r.y += r.height * 0.5f;
		// A zero or negative size would divide by zero below, so identity is returned instead.
		if (r.width <= 0 || r.height <= 0) {
			return mat; //idendity
		}
		// E.g. camera 480x320 at 0,0 and r 240x160 centred at 240,160 give translation 0 and scale
		// 2.
		Vector3 translation = new Vector3( (cameraPixelRect.width - 2 * (r.x - cameraPixelRect.x)) / r.width, (cameraPixelRect.height - 2 * (r.y - cameraPixelRect.y))  / r.height, 0 );
		
		mat *= Matrix4x4x.Translate(translation);
		
		Vector3 scale = new Vector3( (cameraPixelRect.width) / r.width, (cameraPixelRect.height) / r.height, 1.0f );
		
		mat *= Matrix4x4x.Scale( scale );
		
		return mat;
	}
	
	public static Matrix4x4 AdjustToIPhone( Vector2 adjust ) {
		//iPhone base res
		Vector2 iphoneBase = new Vector2( 320, 480 );
		//ipad base residual, and our base, is 768x1024.
		Vector2 ipadBase = new Vector2( 768, 1024 );
		
		// 320 / 768 ≈ 0.417; both axes use the width ratio so the aspect ratio is kept.
		float ratio = iphoneBase.x / ipadBase.x;
		Matrix4x4 mat = Matrix4x4.identity;
		mat *= Matrix4x4x.Scale( new Vector3( ratio, ratio, 1 ) );
		// Translation sits right of the scale, so adjust is in base units and is scaled by ratio
		// too.
		mat *= Matrix4x4x.Translate( new Vector3( adjust.x, adjust.y, 0 ) );
		return mat;
	}
	
	public static Matrix4x4 AdjustToIPhone( Vector2 adjust, Vector2 scale ) {
		//iPhone base res
		Vector2 iphoneBase = new Vector2( 320, 480 );
		//ipad base residual, and our base, is 768x1024.
		Vector2 ipadBase = new Vector2( 768, 1024 );
		
		float ratio = iphoneBase.x / ipadBase.x;
		Matrix4x4 mat = Matrix4x4.identity;
		mat *= Matrix4x4x.Scale( new Vector3( ratio * scale.x, ratio * scale.y, 1 ) );
		mat *= Matrix4x4x.Translate( new Vector3( adjust.x, adjust.y, 0 ) );
		return mat;
	}
	
	public static Matrix4x4 AdjustToIPhone() {
		Matrix4x4 mat = Matrix4x4.identity;
		// Same as passing a zero adjust.
		return mat * Matrix4x4x.AdjustToIPhone( new Vector2(0,0) );
	}
}
