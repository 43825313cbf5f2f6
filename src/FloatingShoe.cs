/*
 * Shows a shoe model with a lock marker. SetShoeTexture puts tex on every child renderer's
 * material. EnableSpinning resets the rotation and adds a Spinner at speed 60; DisableSpinning
 * removes it and resets the rotation.
 */
using UnityEngine;

public class FloatingShoe : MonoBehaviour
{
	public Transform lockTransform;
	public Transform shoesTransform;
	public int shoeNum=-1;
	
	public void SetShoeTexture(Texture2D tex)
	{
		Renderer[] legs=shoesTransform.GetComponentsInChildren<Renderer>();
		foreach( Renderer leg in legs )
		{
			leg.material.mainTexture=tex;
		}
	}
	public void DisableSpinning()
	{
		Spinner floatSpinner=shoesTransform.GetComponent<Spinner>();
		if( floatSpinner!=null )
		{
			Destroy(floatSpinner);        
		}
		shoesTransform.localRotation=Quaternion.identity;
	}
	public void EnableSpinning()
	{
		shoesTransform.localRotation=Quaternion.identity;
		Spinner floatSpinner=shoesTransform.gameObject.AddComponent<Spinner>();
		floatSpinner.speed=60;
	}
	public void Unlock()
	{
		lockTransform.GetComponent<Renderer>().enabled=false;
	}
}
