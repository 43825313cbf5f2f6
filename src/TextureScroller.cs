/*
 * Sets _MainTex's offset each frame to the fractional part of scaled level time × speed: xSpeed
 * 0.25 at 6 s gives 0.5.
 */
using UnityEngine;

public class TextureScroller : MonoBehaviour {
	public float xSpeed;
	public float ySpeed;
	float xPos;
	float yPos;

	void Update () {
		xPos = Mathf.Repeat(Time.timeSinceLevelLoad * xSpeed, 1);
		yPos = Mathf.Repeat(Time.timeSinceLevelLoad * ySpeed, 1);
		GetComponent<Renderer>().material.SetTextureOffset("_MainTex", new Vector2(xPos, yPos));
	}
}
