/*
 * Static helpers for ReflectionNode: a throwaway camera factory, the face field of view, a
 * per-face basis table and the view-rotation builder used when faces are drawn by hand. It also
 * runs scene-wide passes that render or relink every ReflectionNode, and holds the
 * renderer-to-node map that static linking shares so each renderer keeps its nearest node.
 */
using UnityEngine;
using System.Collections.Generic;

//
// ReflectionManager
//

public class ReflectionManager
{
	private static int MAJOR_VERSION = 0;
	private static int MINOR_VERSION = 4;

	public static string GetVersionString() {
		return MAJOR_VERSION + "." + MINOR_VERSION;
	}

	/// <summary>
	/// Renderer to the node that last linked its materials; ReflectionNode.LinkToStaticGeometry
	/// reads and writes it to keep the nearest node per renderer.
	/// </summary>
	public static Dictionary<Renderer, ReflectionNode> mStaticLinkMap = new Dictionary<Renderer, ReflectionNode>();

	public static GameObject GetCubemapCamera () {
		return new GameObject( "ReflectionNodeCamera", typeof(Camera) );
	}

	/// <summary>
	/// FRAME_BUNKER widens each face by half a texel's angle so neighbouring faces overlap; size
	/// 512 gives 90 + 90/512*0.5, about 90.088 degrees. Other modes use exactly 90.
	/// </summary>
	public static float GetCameraFov (ReflectionSettings.eSmoothingType algorithm, int size) {
		switch (algorithm) {
			case ReflectionSettings.eSmoothingType.FRAME_BUNKER: {
				float off_by_factor = 0.5f;
				return 90.0f + (90.0f / size) * off_by_factor;
			}
			default: {
				return 90.0f;
			}
		}
	}

	/// <summary>
	/// Three vectors per cubemap face, read at face*3, face*3+1 and face*3+2 by
	/// BeginCubeFaceRender, which negates the first.
	/// </summary>
	public static Vector3[] kCubemapOrthoBases = new Vector3[]{	new Vector3(0,0,1), new Vector3(0,-1,0), new Vector3(1,0,0),
	 																new Vector3(0,0,-1), new Vector3(0,-1,0), new Vector3(-1,0,0),
																	new Vector3(1,0,0), new Vector3(0,0,1), new Vector3(0,-1,0),
																	new Vector3(1,0,0), new Vector3(0,0,-1), new Vector3(0,1,0),
																	new Vector3(1,0,0), new Vector3(0,-1,0), new Vector3(0,0,-1),
																	new Vector3(-1,0,0), new Vector3(0,-1,0), new Vector3(0,0,1)};

	/// <summary>
	/// Writes the three vectors as rows of the upper 3x3 with no translation; for an orthonormal
	/// basis this is the transpose, hence the inverse, of the matrix with those axes as columns.
	/// </summary>
	public static Matrix4x4 SetOrthoNormalBasisInverse(Vector3 inX, Vector3 inY, Vector3 inZ) {

		Matrix4x4	transformation_matrix = Matrix4x4.identity;
		transformation_matrix[0,0] = inX[0];
		transformation_matrix[1,0] = inY[0];
		transformation_matrix[2,0] = inZ[0];
		transformation_matrix[3,0] = 0.0f;
														
		transformation_matrix[0,1] = inX[1];
		transformation_matrix[1,1] = inY[1];
		transformation_matrix[2,1] = inZ[1];
		transformation_matrix[3,1] = 0.0f;
														
		transformation_matrix[0,2] = inX[2];
		transformation_matrix[1,2] = inY[2];
		transformation_matrix[2,2] = inZ[2];
		transformation_matrix[3,2] = 0.0f;
														
		transformation_matrix[0,3] = 0.0f;
		transformation_matrix[1,3] = 0.0f;
		transformation_matrix[2,3] = 0.0f;
		transformation_matrix[3,3] = 1.0f;
		
		return transformation_matrix;
	}

	public static void GenerateAllCubemaps() {


		foreach ( ReflectionNode reflection_node in GameObject.FindObjectsOfType(typeof(ReflectionNode))  as ReflectionNode[])  {
			if ( reflection_node ) {
                GenerateCubemap(reflection_node);
			}
		}
    }

	public static bool GenerateCubemap(ReflectionNode reflection_node)
	{
		return reflection_node.Render();
		
	}

	public static void OverrideStaticReflectionParallaxEnabled(bool to) {
		// Cleared first so every node competes afresh instead of losing to stale entries from an
		// earlier pass.
		mStaticLinkMap.Clear();
		foreach ( ReflectionNode reflection_node in GameObject.FindObjectsOfType(typeof(ReflectionNode))  as ReflectionNode[])  {
			reflection_node.LinkToStaticGeometry(to);
		}
	}

	public static void OverrideDynamicReflectionParallaxEnabled(bool to) {
		foreach ( DynamicReflectionLinker linker in GameObject.FindObjectsOfType(typeof(DynamicReflectionLinker))  as DynamicReflectionLinker[])  {
			linker.m_ForceParallax = to;
		}
	}

}
