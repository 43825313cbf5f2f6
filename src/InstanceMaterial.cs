/*
 * Assigning through Renderer.material at Start gives this renderer its own material copy.
 */
using UnityEngine;

public class InstanceMaterial : MonoBehaviour {
	void Start() {
		GetComponent< Renderer >().material.mainTextureOffset = GetComponent< Renderer >().material.mainTextureOffset;
	}
}
