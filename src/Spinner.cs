/*
 * Spins the object about its own position on spinAxis, given in local space, at speed degrees per
 * second.
 */
using UnityEngine;
using System.Collections;

public class Spinner : MonoBehaviour {
	public float speed = 1f;
	public Vector3 spinAxis = Vector3.up;
	public bool scalesWithTime = true;

	void Start(){
		StartCoroutine(SpinHelper());
	}
   
    
    IEnumerator SpinHelper(){
    	while(true){
    		float delta = Time.deltaTime;
			// When scalesWithTime is true the unscaled delta is used, so the spin ignores
			// Time.timeScale.
			if(scalesWithTime)
    			delta = Time.unscaledDeltaTime;
			transform.RotateAround(transform.position, transform.TransformDirection(spinAxis), speed * delta);
    		yield return null;
    	}
    }
}
