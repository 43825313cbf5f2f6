/*
 * Loops forever: after 3 s it disables the collider and greys the material, then after 2 s
 * restores both.
 */
using UnityEngine;
using System.Collections;

public class HotspotFlasher : MonoBehaviour {
	public CapsuleCollider col;
	public Renderer rend;
	
	IEnumerator Start() {
		while(true) {
			yield return new WaitForSeconds(3);
			
			col.enabled = false;
			rend.material.color = new Color(0.5f, 0.5f, 0.5f, 1);
			
			yield return new WaitForSeconds(2);
			
			col.enabled = true;
			rend.material.color = new Color(1, 1, 1, 1);
		}
	}
}
