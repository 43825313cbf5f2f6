/*
 * Flips a toggled state on each completed press and swaps the material texture between textureAlt
 * and the first entry of textures.
 */
using UnityEngine;

public class UIToggleButton : UIButton
{
	public Texture2D textureAlt;

	private bool toggled = false;
	
	public override void InputDown()
	{
		base.InputDown();
	}
	
	public override void InputUp(bool finished)
	{
		base.InputUp(finished);	

		// A cancelled press does not toggle.
		if (!finished) return;
		
		Toggle();
	}
	
	public void Toggle()
	{
		toggled = !toggled;
		
		// Without textureAlt, the toggled state still shows textures[0].
		if(toggled && textureAlt)
		{
			GetComponent<Renderer>().material.mainTexture = textureAlt;
		}
		else if(textures.Length > 0)
		{
			GetComponent<Renderer>().material.mainTexture = textures[0];
		}
	}
}
