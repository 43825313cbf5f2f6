/*
 * Loads the "Intro" scene as soon as this object starts.
 */
using UnityEngine;

public class LoadGame : MonoBehaviour {
	private void Start () {
		Application.LoadLevel("Intro");
	}
	
	private void Update () {
		
	}
}
