/*
 * GlowOutTransform clones the object, gives the clone an additive particle shader and calls Glow,
 * which shrinks the clone and fades it to transparent black, then destroys the clone and this
 * component. The clone is reached only through copyGO, which is how a later call finds a glow
 * still running.
 */
using UnityEngine;
using System.Collections;

public class GlowOut : MonoBehaviour {
	Color startColor;
	public GameObject copyGO;
	public float length = 1;
	public float endScale = 0.01f;
	public bool scaleX = true;
	public bool scaleY = true;
	public bool scaleZ = true;
	
	public void Glow() {
		startColor = Colorx.Hex("575757");	
		StartCoroutine(GlowHelper());
	}
	
	IEnumerator GlowHelper() {
		float timer = 0;
		
		Vector3 startScaleVec = copyGO.transform.localScale;
		Vector3 targetScale = startScaleVec * endScale;
		Color endColor = Colorx.transparentBlack;
		
		while(timer < length){
			Vector3 scaleVec = Vector3.Lerp(startScaleVec, targetScale, timer / length);
			copyGO.transform.localScale = new Vector3(scaleX ? scaleVec.x : startScaleVec.x, scaleY ? scaleVec.y : startScaleVec.y, scaleZ ? scaleVec.z : startScaleVec.z);
			copyGO.transform.GetComponent<Renderer>().material.color = Color.Lerp(startColor, endColor, timer / length);
			
			// Unscaled time keeps the glow going while paused; the clamp caps one frame's advance
			// at 0.1 s and guarantees at least 0.001 s, so the loop ends.
			timer += Mathf.Clamp(Time.unscaledDeltaTime, 0.001f, 0.1f);
			yield return null;
		}
		
		Destroy(copyGO);
		Destroy(this);
	}
	
	public static GlowOut GlowOutTransform(Transform trans, float l, float endScale){
		// Coroutines cannot start on an inactive object, so the caller gets null instead.
		if(!trans.gameObject.activeInHierarchy){
			return null;
		}
		
		// A glow still running is replaced below before it can remove its copy, so the copy goes here.
		GlowOut running = trans.GetComponent<GlowOut>();
		if(running) Destroy(running.copyGO);
		GlowOut glow = Utilityx.ReplaceComponent<GlowOut>(trans.gameObject);
		glow.length = l;
		glow.endScale = endScale;
		
		glow.copyGO = (GameObject)Instantiate(trans.gameObject);
		glow.copyGO.transform.rotation = trans.rotation;
		glow.copyGO.transform.position = new Vector3(trans.position.x, trans.position.y, trans.position.z - 0.01f);
		// The clone has no parent, so the source's world (lossy) scale makes it match the source's
		// size.
		glow.copyGO.transform.localScale = trans.lossyScale;
		glow.copyGO.GetComponent<Renderer>().material.shader = Shader.Find("BAG/Particles/Additive");
		
		glow.Glow();
		return glow;
	}
}
