/*
 * Destroys its whole GameObject at Start when the quality level index is 0 or 1.
 */
using UnityEngine;

public class DecalReducer : MonoBehaviour {

	void Start () {
		if(QualitySettings.GetQualityLevel() <= 1) Destroy(gameObject);
	}
}
