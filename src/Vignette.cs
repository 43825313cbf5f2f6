/*
 * An overlay drawn through its own camera. Show turns the camera and renderer on with a chosen
 * texture at full opacity, SetOpacity and Fade change only the alpha, and Hide turns both off.
 */
using UnityEngine;
using System.Collections;

public class Vignette : SingletonScript<Vignette> 
{
	public Texture2D[] textures;
	
	private Material vignetteMat;
	
	private Camera vignetteCamera;

	void Awake()
	{
		vignetteCamera = GameObject.FindWithTag("VignetteCamera").GetComponent<Camera>();
		
		// The width follows the camera aspect, e.g. an aspect of 1.5 gives a scale of (1.5,1,1).
		transform.localScale = new Vector3(vignetteCamera.aspect, 1f, 1f);
	}
	
	public void Show(int tex = 0)
	{
		vignetteCamera.enabled = true;
		GetComponent<Renderer>().enabled = true;
		
		Utilityx.SetColor(transform, Color.white);
		GetComponent<Renderer>().material.mainTexture = textures[tex];
	}
	
	public void SetOpacity(float opacity)
	{
		Utilityx.SetColor(transform, new Color(1f, 1f, 1f, opacity));
	}
	
	public void Hide()
	{
		GetComponent<Renderer>().enabled = false;
		vignetteCamera.enabled = false;
	}
	
	public void Fade(float startOpacity, float targetOpacity, float length)
	{
		StartCoroutine(FadeHelper(startOpacity, targetOpacity, length));
	}
	
	private IEnumerator FadeHelper(float startOpacity, float targetOpacity, float length)
	{
		float timer = 0f;
		// Fade turns on the renderer but leaves vignetteCamera as it is.
		GetComponent<Renderer>().enabled = true;
		
		// With a length of 0 or less, the loop is skipped. Inside the loop timer/length stays
		// below 1, so the assignment after it is what lands exactly on targetOpacity.
		while (timer < length)
		{
			float vignetteOpacity = Mathfx.Hermite(startOpacity, targetOpacity, timer / length);
			GetComponent<Renderer>().material.color = new Color(1f, 1f, 1f, vignetteOpacity);
			timer += Time.deltaTime;
			yield return null;
		}

		GetComponent<Renderer>().material.color = new Color(1f, 1f, 1f, targetOpacity);
	}
}
