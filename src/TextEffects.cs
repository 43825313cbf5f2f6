/*
 * Deforms single letters of this object's text mesh, four vertices per letter, rebuilding
 * positions from a baseline copy taken in Start. Move, rotate and scale either show a temporary
 * pose or, with perminant true, make it the new baseline. BounceHelper drives MoveLetter each
 * frame from bounceCurve.
 */
using System;
using System.Collections;
using UnityEngine;

public class TextEffects : MonoBehaviour {
	MeshFilter meshFilter;
	CCText textMesh;
	/// <summary>
	/// Each edit starts from this baseline, so a non-permanent edit replaces any earlier
	/// non-permanent one rather than adding to it.
	/// </summary>
	Vector3[] originalVertices;
	
	public AnimationCurve bounceCurve;
	
	bool isDirty = false;
	
	void Awake(){
		meshFilter = GetComponent<MeshFilter>();
		textMesh = GetComponent<CCText>();
	}
	
	IEnumerator Start(){
		// MeshFilter.mesh gives this filter its own mesh instance, so edits never reach a shared
		// mesh asset.
		Mesh mesh = meshFilter.mesh;
        originalVertices = new Vector3[mesh.vertices.Length];
        Array.Copy(mesh.vertices, originalVertices, mesh.vertices.Length);
        yield return new WaitForSeconds(2);
	}
	
	void BounceLetter(int letterIndex, float height, float length){
		StartCoroutine(BounceHelper(letterIndex, height, length));
	}
	
	IEnumerator BounceHelper(int letterIndex, float height, float length){
		
		float timer = 0;
		while(timer < length){
			// The offset is bounceCurve at normalised time × height; when the loop ends the letter
			// keeps its last sampled offset.
			float yPos = bounceCurve.Evaluate(timer/length) * height;
			MoveLetter(letterIndex, new Vector3(0,yPos,0), false);
			timer += Time.deltaTime;
			yield return null;
		}
	}
	
	void RotateLetter(int letterIndex, float angle, bool perminant){
		Mesh mesh = meshFilter.mesh;
        Vector3[] vertices = new Vector3[mesh.vertices.Length];
        Vector2[] uv = new Vector2[mesh.uv.Length];
        int[] triangles = new int[mesh.triangles.Length];
        // Copies as many vertices as the mesh now has, so the mesh must not outgrow the baseline
        // captured in Start.
        Array.Copy(originalVertices, vertices, mesh.vertices.Length);
        Array.Copy(mesh.uv, uv, mesh.uv.Length);
        Array.Copy(mesh.triangles, triangles, mesh.triangles.Length);
		// Letter n owns vertices 4n to 4n + 3; for example, letter 2 uses 8–11.
		int index = letterIndex * 4;
		int toIndex = index + 4;
		// The pivot is the midpoint of the quad's first and third vertex; only x and y are
		// rotated.
		Vector3 center = (vertices[index + 2] + vertices[index])*0.5f;
		for (int i = index; i < toIndex; i++){
			Vector2 rotatedVertex = Mathfx.RotateAround(new Vector2(vertices[i].x, vertices[i].y), new Vector2(center.x,center.y), angle);
			vertices[i] = new Vector3(rotatedVertex.x, rotatedVertex.y, vertices[i].z);
		}
		
		if(perminant){
			originalVertices = vertices;
			isDirty = true;
		}
  
        mesh.vertices = vertices;
        mesh.uv = uv;
        mesh.triangles = triangles;
        meshFilter.mesh = mesh;
	}
	
	void ScaleLetter(int letterIndex, Vector3 scale, bool perminant){
		Mesh mesh = meshFilter.mesh;
        Vector3[] vertices = new Vector3[mesh.vertices.Length];
        Vector2[] uv = new Vector2[mesh.uv.Length];
        int[] triangles = new int[mesh.triangles.Length];
        Array.Copy(originalVertices, vertices, mesh.vertices.Length);
        Array.Copy(mesh.uv, uv, mesh.uv.Length);
        Array.Copy(mesh.triangles, triangles, mesh.triangles.Length);
        int index = letterIndex * 4;
		int toIndex = index + 4;
		for (int i = index; i < toIndex; i++){
			// Scales about the mesh origin, not the letter's centre: (2, 1, 0) with scale (1.5,
			// 1.5, 1) becomes (3, 1.5, 0).
			vertices[i] = new Vector3(vertices[i].x * scale.x, vertices[i].y * scale.y, vertices[i].z * scale.z);
		}
		
		if(perminant){
			originalVertices = vertices;
			isDirty = true;
		}
  
        mesh.vertices = vertices;
        mesh.uv = uv;
        mesh.triangles = triangles;
        meshFilter.mesh = mesh;
	}
	
	void MoveLetter(int letterIndex, Vector3 offset, bool perminant){
		Mesh mesh = meshFilter.mesh;
        Vector3[] vertices = new Vector3[mesh.vertices.Length];
        Vector2[] uv = new Vector2[mesh.uv.Length];
        int[] triangles = new int[mesh.triangles.Length];
        Array.Copy(originalVertices, vertices, mesh.vertices.Length);
        Array.Copy(mesh.uv, uv, mesh.uv.Length);
        Array.Copy(mesh.triangles, triangles, mesh.triangles.Length);
        
        int index = letterIndex * 4;
		int toIndex = index + 4;
		for (int i = index; i < toIndex; i++){
			vertices[i] = vertices[i] + offset;
		}
		
		if(perminant){
			originalVertices = vertices;
			isDirty = true;
		}
  
        mesh.vertices = vertices;
        mesh.uv = uv;
        mesh.triangles = triangles;
        meshFilter.mesh = mesh;
	}
}
