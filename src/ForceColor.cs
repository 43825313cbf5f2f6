/*
 * Each frame, after Update, resets the renderer's material colour to col whenever something else
 * has changed it.
 */
using UnityEngine;

public class ForceColor : MonoBehaviour {

	public Color col;

	void LateUpdate() {
		if (GetComponent<Renderer>() != null)
			if (GetComponent<Renderer>().material.color != col) {
				// Reading .material gives this renderer its own material instance.
				GetComponent<Renderer>().material.color = col;			
			}
	}

}
