/*
 * Screen helpers that flip a touch position's y against the screen height and set renderer
 * visibility across a whole transform hierarchy.
 */
using UnityEngine;

public class Screenx {
	public static int baseWidth = 480;
	public static int baseHeight = 320;
	
	public static Vector2 TouchToScreenCords( Vector2 pos ) {
		float y = pos.y;
		// Flips the vertical axis. For example, with a screen height of 480, y 100 becomes 380.
		pos.y = Screen.height - y;
		return pos;
	}
	
	/// <summary>
	/// Toggles visibility of all renderers attached to transform.
	/// </summary>
	/// <param name="trans">Trans.</param>
	/// <param name="visible">Visibility.</param>
	public static void SetVisibility( Transform trans, bool visible) {
		if (trans.GetComponent<Renderer>()) {
			trans.GetComponent<Renderer>().enabled = visible;
		}
		// Each child is set here and again as the root of its own recursive call, so every
		// descendant is reached.
		foreach( Transform child in trans) {
			if (child.GetComponent<Renderer>() && child.GetComponent<Renderer>().enabled != visible) {
				child.GetComponent<Renderer>().enabled = visible;
			}
			SetVisibility(child, visible);
		}
	}
}
