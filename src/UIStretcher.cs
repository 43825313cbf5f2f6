/*
 * Scales its object's width once at wake by the gap between the camera aspect and 1.5, then
 * removes itself.
 */
using UnityEngine;

public class UIStretcher : MonoBehaviour 
{
	public StretchAxis stretchAxis = StretchAxis.X;

	void Awake()
	{
		Stretch();
		Destroy(this);
	}

	void Stretch()
	{
		float targetAspect = 1.5f;

		float camAspect = Camera.main.aspect;
	
		float diffX = (targetAspect - camAspect);

		if (stretchAxis == StretchAxis.X)
		{
			// With an aspect of 1.75, diffX is -0.25, so x scale is multiplied by 1.125.
			transform.localScale = new Vector3(transform.localScale.x * (1.0f - diffX*0.5f), transform.localScale.y, transform.localScale.z);
		}
	}
}
