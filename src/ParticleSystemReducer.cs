/*
 * On start, halves this object's particle emission rate when the quality level is 1 or lower.
 */
using UnityEngine;

public class ParticleSystemReducer : MonoBehaviour {

	// Use this for initialization
	void Start () {
		if (QualitySettings.GetQualityLevel () <= 1) {
			ParticleSystem pcomp = gameObject.GetComponent<ParticleSystem>();
			if (pcomp) {
				pcomp.emissionRate *= 0.5f;
			}
		}
	}
}
