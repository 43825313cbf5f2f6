/*
 * Brings every renderer under an object from startColor, transparent white by default, to
 * endColor, then removes itself. No earlier colours are kept, so the end colour stays after the
 * component is gone.
 */
using UnityEngine;
using System.Collections;

public class FadeIn : MonoBehaviour {
	public float length = 1;
	public Color startColor = Colorx.transparentWhite;
	public Color endColor = Color.white;
	Renderer[] renderers;
	
	void OnEnable(){
		renderers = GetComponentsInChildren<Renderer>();
	}
	
	IEnumerator Start() {
		float timer = 0;
		
		// Every renderer under this object comes in from startColor to endColor, on unscaled time.
		while(timer < length){
			Color color = Color.Lerp(startColor, endColor, timer / length);
			foreach(Renderer rend in renderers) rend.material.color = color;
			
			timer += Time.unscaledDeltaTime;
			yield return null;
		}
		
		// The loop stops short of the full fraction, so the exact end colour is set here.
		foreach(Renderer rend in renderers) rend.material.color = endColor;
		Destroy(this);
	}
	
	public static FadeIn FadeInTransform(Transform trans, float l, Color start, Color end){
		if(!trans.gameObject.activeInHierarchy){
			// Inactive objects get no fade, and the caller receives null.
			return null;
		}
		
		FadeIn fi = Utilityx.ReplaceComponent<FadeIn>(trans.gameObject);
		fi.length = l;
		fi.startColor = start;
		fi.endColor = end;
		return fi;
	}
}
