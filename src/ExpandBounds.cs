/*
 * Grows this object's mesh bounds once on Start. Bounds.Expand adds scaleVector to the size, so
 * each face moves out by half of it.
 */
using UnityEngine;

public class ExpandBounds : MonoBehaviour {
	
	public Vector3 scaleVector;
	
	// Use this for initialization
	void Start () {
		MeshFilter meshFilter= GetComponent<MeshFilter>();
		
		Mesh mesh=meshFilter.mesh;
		
		Bounds bounds = mesh.bounds;
		
		bounds.Expand(scaleVector);
		
		mesh.bounds = bounds;
		
		meshFilter.mesh=mesh;
	}
}
