/*
 * While the renderer is enabled, sets the named material colour between color1 and color2 each
 * frame, swinging back and forth once every 2/speedMultiplier seconds.
 */
using UnityEngine;

public class ColorFader : MonoBehaviour {
	Renderer rend;

	public Color color1, color2;
	public float speedMultiplier = 1.0f;
	public string colorName = "_MainColor";

	void Awake () {
		rend = GetComponent<Renderer>();
	}


	void Update () {
		if (rend.enabled) {
			rend.material.SetColor(colorName, Color.Lerp(color1,color2,Mathfx.Coserp(0,1,Mathf.PingPong(Time.timeSinceLevelLoad*speedMultiplier,1.0f))));
		}
	}
}
