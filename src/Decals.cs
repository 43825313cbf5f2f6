/*
 * Keeps every decal added so far and draws them all through one mesh on meshFilter. Add computes a
 * square's corners, then UpdateMesh rebuilds the whole mesh from the list, so each Add costs more
 * as the count grows. Awake must create the list before any Add.
 */
using System.Collections.Generic;
using UnityEngine;

public class Decals : SingletonScript<Decals>
{
	public MeshFilter meshFilter;
	List<Decal> decals;
	Mesh mesh;
	
	void Awake()
	{
		decals=new List<Decal>();
	}
	public void Add(Vector3 position,Vector3 normal,float radius)
	{
		Decal newDecal=new Decal();
		// LookRotation points local z along the normal, so the x/y offsets lay a square of side
		// 2*radius flat against the surface.
		Quaternion rot=Quaternion.LookRotation(normal);
		newDecal.corners[0]=position+rot*new Vector3(radius,radius,0);
		newDecal.corners[1]=position+rot*new Vector3(-radius,radius,0);
		newDecal.corners[2]=position+rot*new Vector3(-radius,-radius,0);
		newDecal.corners[3]=position+rot*new Vector3(radius,-radius,0);
		decals.Add(newDecal);
		UpdateMesh();
	}
	void UpdateMesh()
	{
		if(mesh==null) mesh=new Mesh();
		Vector3[] vertices=new Vector3[6*decals.Count];
		Vector2[] uvs=new Vector2[6*decals.Count];
		int[] tris=new int[6*decals.Count];
		int i=0;
		foreach( Decal decal in decals )
		{
			// Each decal gets six unshared vertices forming triangles 0-1-2 and 2-3-0, and every
			// triangle index equals its own vertex slot.
			vertices[i]=decal.corners[0];
			vertices[i+1]=decal.corners[1];
			vertices[i+2]=decal.corners[2];
			vertices[i+3]=decal.corners[2];
			vertices[i+4]=decal.corners[3];
			vertices[i+5]=decal.corners[0];
			tris[i]=i;
			tris[i+1]=i+1;
			tris[i+2]=i+2;
			tris[i+3]=i+3;
			tris[i+4]=i+4;
			tris[i+5]=i+5;
			uvs[i]=new Vector3(1,1);
			uvs[i+1]=new Vector3(0,1);
			uvs[i+2]=new Vector3(0,0);
			uvs[i+3]=new Vector3(0,0);
			uvs[i+4]=new Vector3(1,0);
			uvs[i+5]=new Vector3(1,1);
			i+=6;
		}
		meshFilter.sharedMesh=mesh;
		mesh.vertices=vertices;
		mesh.uv=uvs;
		mesh.triangles=tris;
	}
}
