using UnityEngine;
using System.Collections;

public class FadeOut : MonoBehaviour {
	public float length = 1;
	Renderer[] renderers;
	Color[] startColors;
	
	/// <summary>
	/// Fades every renderer under this object, which OnDisable gives its colour back.
	/// </summary>
	void OnEnable(){
		renderers = GetComponentsInChildren<Renderer>();
		startColors = new Color[renderers.Length];
		for(int i = 0; i < renderers.Length; i++) startColors[i] = renderers[i].material.color;
	}
	
	void OnDisable(){
		for(int i = 0; i < renderers.Length; i++) renderers[i].material.color = startColors[i];
	}
	
	IEnumerator Start() {
		float timer = 0;
		
		while(timer < length){
			for(int i = 0; i < renderers.Length; i++){
				Color c = startColors[i];
				c.a *= 1f - timer / length;
				renderers[i].material.color = c;
			}
			
			timer += Time.unscaledDeltaTime;
			yield return null;
		}
		
		// Ends hidden; the colour comes back as the component goes, so the object looks as before
		// once it is shown again.
		foreach(Renderer rend in renderers) rend.enabled = false;
		Destroy(this);
	}
	
	public static FadeOut FadeOutTransform(Transform trans, float l){
		if(!trans.gameObject.activeInHierarchy){
			return null;
		}
		
		FadeOut fo = Replace(trans);
		fo.length = l;
		return fo;
	}
	
	public static void FadeOutChildren(Transform trans, float length, float offset){
		int idx = 0;
		
		foreach (Transform child in trans) {
			if(!child.gameObject.activeInHierarchy) continue;
			FadeOut fo = Replace(child);
			fo.length = length + idx * offset;
			idx++;
		}
	}
	
	/// <summary>
	/// A fade still running gives its colours back first, so the new one starts from them.
	/// </summary>
	static FadeOut Replace(Transform trans){
		FadeOut running = trans.GetComponent<FadeOut>();
		if(running) running.OnDisable();
		return Utilityx.ReplaceComponent<FadeOut>(trans.gameObject);
	}
}
