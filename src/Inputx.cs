using UnityEngine;

/// <summary>
/// One input for touch screens and the mouse: the first touch, else the left mouse button.
/// </summary>
public class Inputx {
	public static bool InputDown(){
		return Input.touchCount > 0 || Input.GetMouseButton(0);
	}
	
	/// <summary>
	/// True only in the frame a touch or the left mouse button goes down.
	/// </summary>
	public static bool InputDownStart(){
		foreach(Touch touch in Input.touches){
			if(touch.phase == TouchPhase.Began) return true;
		}
		return Input.GetMouseButtonDown(0);
	}
	
	/// <summary>
	/// Screen pixels of the first touch, else of the mouse.
	/// </summary>
	public static Vector3 InputPosition(){
		if(Input.touchCount > 0) return Input.GetTouch(0).position;
		return Input.mousePosition;
	}
}
