/*
 * When a button click on this object finishes, calls BerpIn.BerpInTransform on this transform with
 * length and startScaleMultiplier; cancelled presses do nothing.
 */
using UnityEngine;

public class BerpOnButtonClick:MonoBehaviour
{
	public float length = 1.0f;
	public float startScaleMultiplier = 0.01f;
	
	void ClickedButton(bool finished)
	{
		if (finished)
		{
			BerpIn.BerpInTransform(transform, length, startScaleMultiplier);
		}
	}
}
