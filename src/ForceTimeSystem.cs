/*
 * Keeps the particle system at real-time pace by inverting the time scale each frame: timeScale
 * 0.5 gives playbackSpeed 2.
 */
using UnityEngine;

public class ForceTimeSystem : MonoBehaviour {
	ParticleSystem ps;
	
	void Awake(){
		ps = gameObject.GetComponent<ParticleSystem>();
	}

	void LateUpdate () {
		if(ps){
			ps.playbackSpeed = 1f / Time.timeScale;		
		}
	}
}
