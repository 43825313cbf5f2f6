/*
 * Jumps a texture offset by a fixed step every delay seconds, wrapping each axis into 0–1.
 */
using System;
using System.Collections;
using UnityEngine;

public class UVStepper : MonoBehaviour {
	public UVScroll scroller;
	
	void Start(){
		if(scroller.useRendererMaterial){
			scroller.material = GetComponent<Renderer>().material;
		}
		StartCoroutine(StepHelper());
	}
	
	IEnumerator StepHelper() {
		// Read once and then tracked locally, so offset changes made elsewhere are overwritten on
		// the next step.
		Vector2 offset = scroller.material.GetTextureOffset(scroller.textureName);
		
		while(true){
			// WaitForSeconds follows scaled time, so stepping pauses while Time.timeScale is 0.
			yield return new WaitForSeconds(scroller.delay);
			offset.x = Mathf.Repeat(offset.x + scroller.step.x, 1);
			// With step (0.25, 0) from 0, x cycles through 0.25, 0.5, 0.75, 0.
			offset.y = Mathf.Repeat(offset.y + scroller.step.y, 1);
			scroller.material.SetTextureOffset(scroller.textureName, offset);
		}
	}
	
	
	[System.Serializable]
	public class UVScroll {
		public UVScroll() {
			useRendererMaterial = true;
			textureName = "_MainTex";
		}
		public bool useRendererMaterial;
		public Material material;
		public string textureName;
		public Vector2 step;
		public float delay;		
	}
	
}
