using UnityEngine;

/// <summary>
/// A UIButton subclass that will pass a message to a dialog in the same group hierarchy (e.g. it will pass the message if it is beneath a dialog either directly or indirectly)
/// </summary>
public class DialogButton : UIButton {
	public CCText text;
	
	public Color downColor = new Color(0.7f, 0.7f, 0.7f, 1);
	public Color upColor = Color.white;
	
	void OnEnable() {
		// Runs on every enable. The button must sit somewhere under a Dialog, or this lookup has
		// nothing to return.
		target = Utilityx.GetComponentUpwardsFrom<Dialog>(gameObject).gameObject;
		messageName = "ButtonPressed";
	}
	
	public override void InputDown() {
		// The text stays tinted until InputUp restores upColor.
		text.GetComponent<Renderer>().material.color = downColor;
		base.InputDown();
	}
	
	public override void InputUp(bool finished) {
		text.GetComponent<Renderer>().material.color = upColor;
		base.InputUp(finished);
	}
}
