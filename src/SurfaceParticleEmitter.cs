/*
 * Emits one particle every 0.05 s at a randomly chosen mesh vertex, offset by the renderer's
 * position. While either the mesh filter or the emitter is unset, it waits a frame and checks
 * again.
 */
using UnityEngine;
using System.Collections;

public class SurfaceParticleEmitter : MonoBehaviour {
	public MeshFilter meshFilter;
	public MeshRenderer meshRenderer;
	
	public ParticleEmitter emitter;
	
	void Start() {
		StartCoroutine(Emitter());
	}
	
	IEnumerator Emitter() {
		while (true) {
			if (meshFilter == null || emitter == null) {
				yield return null;
				continue;
			}
			
			Mesh mesh = meshFilter.mesh;
			// The int Range upper bound is exclusive, so any vertex can be picked.
			Vector3 pos = mesh.vertices[Random.Range(0, mesh.vertices.Length)];

			// Each particle has zero velocity, size 1, energy 1, colour white, a random rotation
			// from 0 to 359 degrees and no spin.
			emitter.Emit(meshRenderer.transform.position + pos, Vector3.zero, 1, 1, Color.white, Random.Range(0f, 359f), 0);
			
			yield return new WaitForSeconds(0.05f);
		}
	}
}
