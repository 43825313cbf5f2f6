/*
 * Converts a quaternion into a 4x4 rotation matrix with zero translation and a final element of 1.
 */
using UnityEngine;

public class Quaternionx {
	public static Matrix4x4 QuaternionToMatrix4x4(Quaternion quat)
	{
		Matrix4x4 mat;
		mat = new Matrix4x4();
		
		// Unity's matrix indexer is column-major, so indices 0–3 fill the first column. These
		// terms give a pure rotation only for a unit quaternion; otherwise the matrix also scales.
		mat[0] = 1.0f - 2.0f * (quat.y * quat.y + quat.z * quat.z);
		mat[1] = 2.0f * (quat.x * quat.y + quat.z * quat.w);
		mat[2] = 2.0f * (quat.x * quat.z - quat.y * quat.w);
		mat[3] = 0.0f;
	
		mat[4] = 2.0f * (quat.x * quat.y - quat.z * quat.w);
		mat[5] = 1.0f - 2.0f * (quat.x * quat.x + quat.z * quat.z);
		mat[6] = 2.0f * (quat.y * quat.z + quat.x * quat.w) ;
		mat[7] = 0.0f;
	
		mat[8] = 2.0f * (quat.x * quat.z + quat.y * quat.w);
		mat[9] = 2.0f * (quat.y * quat.z - quat.x * quat.w);
		mat[10] = 1.0f - 2.0f * (quat.x * quat.x + quat.y * quat.y);
		mat[11] = 0.0f;
	
		mat[12] = 0.0f;
		mat[13] = 0.0f;
		mat[14] = 0.0f;
		mat[15] = 1.0f;
		
		return mat;
	}
}
