/*
 * Moves a set of trail effects to the pointer on the UI camera while the primary mouse button is
 * held, and tints those trails on request. Show and Hide toggle both the visible flag and the
 * component's enabled state, so Update stops running entirely while hidden.
 */
using UnityEngine;

public class MouseFollower : SingletonScript<MouseFollower> {
	
	public System.Collections.Generic.List<PigeonCoopToolkit.Effects.Trails.TrailRenderer_Base> trails;
	
	Camera uiCamera;
	
	private bool visible;
	
	Color orangeStartColor;
	Color orangeEndColor;
	Color redStartColor;
	Color redEndColor;
	
	GradientColorKey[] colorKeys;
	GradientAlphaKey[] alphaKeys;
	
	private void Awake()
	{
		uiCamera = GameObject.FindWithTag("UICamera").GetComponent<Camera>();
		// The component starts hidden, so Show must be called before the trails follow input.
		Hide();
		
		orangeStartColor = Colorx.Hex("F29C1B");
		orangeStartColor.a = 1f;
		
		orangeEndColor = Colorx.Hex("FF0000");
		orangeEndColor.a = 0f;
		
		redStartColor = Colorx.Hex("000000");
		redStartColor.a = 1f;
		
		redEndColor = Colorx.Hex("FF0000");
		redEndColor.a = 0f;
		
		colorKeys = new GradientColorKey[2];
		alphaKeys = new GradientAlphaKey[2];
	}
	
	private void Update()
	{
		if(!visible)
			return;
		
		if(Input.GetMouseButton(0))
		{
			trails.ForEach(delegate (PigeonCoopToolkit.Effects.Trails.TrailRenderer_Base trail){ trail.Emit = true; });
			// The pointer is projected at distance 1 from the UI camera. When the button is up,
			// the object stays put and the trails stop emitting.
			transform.position = uiCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 1));
		}
		else
			trails.ForEach(delegate (PigeonCoopToolkit.Effects.Trails.TrailRenderer_Base trail){ trail.Emit = false; });
	}
	
	public void Show()
	{
		visible = true;
		enabled = true;
	}
	
	public void Hide()
	{
		visible = false;
		enabled = false;
	}
	
	/// <summary>
	/// f blends from the orange colour pair at 0 to the red pair at 1, and Color.Lerp clamps any f
	/// outside that range. Alpha fades from 1 at the trail start to 0 at its end, and every trail
	/// receives the same new gradient.
	/// </summary>
	public void SetTrailColorBlend(float f)
	{
		Gradient gradient = new Gradient();
		
		colorKeys[0].color = Color.Lerp(orangeStartColor, redStartColor, f);
		colorKeys[0].time = 0.0f;
		
		colorKeys[1].color = Color.Lerp(orangeEndColor, redEndColor, f);
		colorKeys[1].time = 1.0f;
		
		alphaKeys[0].alpha = 1.0f;
		alphaKeys[0].time = 0.0f;
		
		alphaKeys[1].alpha = 0.0f;
		alphaKeys[1].time = 1.0f;
		
		gradient.SetKeys(colorKeys, alphaKeys);
		
		foreach(PigeonCoopToolkit.Effects.Trails.TrailRenderer_Base trail in trails)
		{
			trail.TrailData.ColorOverLife = gradient;
		}
	}
}
