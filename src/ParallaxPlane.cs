/*
 * In LateUpdate, copies the followed transform's x and z but scales its y by multiplier; with 0.8,
 * a followed y of 5 gives 4.
 */
using UnityEngine;

public class ParallaxPlane : MonoBehaviour {

	public Transform followTransform;
	public float multiplier = 0.8f;
	
	void LateUpdate () {
		transform.position = new Vector3 (followTransform.position.x, followTransform.position.y * multiplier, followTransform.position.z);
	}
}
