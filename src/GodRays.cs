/*
 * Removes the god-ray object at quality level 3 or lower.
 */
using UnityEngine;

public class GodRays : MonoBehaviour 
{
	void Start ()
	{
		if(QualitySettings.GetQualityLevel() <= 1)
		{
			Destroy(gameObject);
		}
		if(QualitySettings.GetQualityLevel() <= 3)
		{
			Destroy(gameObject);
		}
	}
}
