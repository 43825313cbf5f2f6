/*
 * At quality level index 0 or 1, replaces the legacy ParticleEmitter's min and max emission with
 * this component's values at Start.
 */
using UnityEngine;

public class ParticleReducer : MonoBehaviour {
	public int minEmission;
	public int maxEmission;
	
	void Start () {
		if(QualitySettings.GetQualityLevel() <= 1){
			ParticleEmitter pe = gameObject.GetComponent(typeof(ParticleEmitter)) as ParticleEmitter;
			if(pe){
				pe.minEmission = minEmission;
				pe.maxEmission = maxEmission;
			}			
		}
	}
}
