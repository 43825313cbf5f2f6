/*
 * Moves the colour of every renderer under an object from startColor to endColor, then removes
 * itself. OnEnable captures the renderers and their colours before Start runs, and the flags
 * choose what happens at the end. There is no OnDisable, so removing the component mid-fade leaves
 * the colour as it was.
 */
using UnityEngine;
using System.Collections;

public class FadeColor : MonoBehaviour {
	public float length = 1;
	public Color startColor = Color.white;
	public Color endColor = Color.white;
	public bool revertColor;
	public bool disableRenderer;
	Renderer[] renderers;
	Color[] originalColors;
	
	void OnEnable(){
		renderers = GetComponentsInChildren<Renderer>();
		// Indexed in step with renderers, which the revert at the end relies on.
		originalColors = new Color[renderers.Length];
		for(int i = 0; i < renderers.Length; i++) originalColors[i] = renderers[i].material.color;
	}
	
	IEnumerator Start() {
		float timer = 0;
		
		// Every renderer under this object takes the same colour, on unscaled time.
		while(timer < length){
			SetColor(Color.Lerp(startColor, endColor, timer / length));
			
			timer += Time.unscaledDeltaTime;
			yield return null;
		}
		
		// The loop ends before timer/length reaches 1, so the end colour is set here exactly.
		SetColor(endColor);
		
		// Both are read only at the end, so they can be set after the fade has begun.
		if(disableRenderer){
			foreach(Renderer rend in renderers) rend.enabled = false;
		}
		if(revertColor){
			for(int i = 0; i < renderers.Length; i++) renderers[i].material.color = originalColors[i];
		}
		
		Destroy(this);
	}
	
	void SetColor(Color color){
		foreach(Renderer rend in renderers) rend.material.color = color;
	}
	
	public static FadeColor FadeTransform(Transform trans, float l, Color start, Color end){
		if(!trans.gameObject.activeInHierarchy){
			return null;
		}
		
		FadeColor fc = Utilityx.ReplaceComponent<FadeColor>(trans.gameObject);
		fc.length = l;
		fc.startColor = start;
		fc.endColor = end;
		return fc;
	}
	
	public static void FadeChildren(Transform trans, float length, Color start, Color end, float offset){
		int idx = 0;
		
		foreach (Transform child in trans) {
			if(!child.gameObject.activeInHierarchy) continue;
			FadeColor fc = Utilityx.ReplaceComponent<FadeColor>(child.gameObject);
			// Each later active child fades for longer; with length 0.5 and offset 0.1 the
			// children take 0.5, 0.6 and 0.7 seconds.
			fc.length = length + idx * offset;
			fc.startColor = start;
			fc.endColor = end;
			idx++;
		}
	}
}
