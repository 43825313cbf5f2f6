/*
 * Scrolls texture offsets at speed per second of scaled time, wrapping each axis into 0–1; each
 * UVScroll entry names its own material and texture property.
 */
using System;
using UnityEngine;

public class UVScroller : MonoBehaviour {
	public UVScroll[] scrollers;
	
	void Start(){
		foreach (UVScroll scroller in scrollers) {
			if(scroller.useRendererMaterial){
				// Renderer.material gives this renderer its own copy; entries with the flag off
				// keep their assigned material.
				scroller.material = GetComponent<Renderer>().material;
			}
		}
	}
	
	void Update () {
		float delta = Time.deltaTime;
		
		foreach (UVScroll scroller in scrollers) {
			Vector2 offset = scroller.material.GetTextureOffset(scroller.textureName);
			// Adds to the current offset: 0.995 plus 0.5 × dt 0.02 gives 1.005, wrapped to 0.005.
			offset += scroller.speed * delta;
			offset.x = Mathf.Repeat(offset.x, 1);
			offset.y = Mathf.Repeat(offset.y, 1);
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
		public Vector2 speed;
	}
	
}
