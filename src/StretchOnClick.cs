/*
 * On ButtonUp, adds a Stretcher with startWidth 1.15 and length 0.25 unless one is already
 * present, so repeated presses don't stack.
 */
using UnityEngine;

public class StretchOnClick : MonoBehaviour {
	void ButtonUp(bool finished){
		if(gameObject.GetComponent<Stretcher>() == null){
			Stretcher stretcher = gameObject.AddComponent<Stretcher>();
			stretcher.startWidth = 1.15f;
			stretcher.length = 0.25f;
		}
	}
}
