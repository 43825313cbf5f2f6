/*
 * Polls the A and S keys every frame; both branches have empty bodies.
 */
using UnityEngine;

public class ParseTester : MonoBehaviour {
	
	void Start () {
	}
	
	void Update () {
		if (Input.GetKeyDown (KeyCode.A)) {
		}
		if (Input.GetKeyDown (KeyCode.S)) {
		}
	}
}
