/*
 * Scales a quad's width to the UI camera's aspect ratio once at Awake.
 */
using UnityEngine;

public class FullscreenQuad : SingletonScript<FullscreenQuad> {

	private Camera vignetteCamera;
	
	void Awake() {	
		vignetteCamera = GameObject.FindWithTag("UICamera").GetComponent<Camera>();
		// A 16:9 view gives an x scale of about 1.778 with a height of 1.
		transform.localScale = new Vector3(vignetteCamera.aspect, 1f, 1f);
	}
}
