/*
 * Runs a pulsing light sequence along two rows of lights while visible. Show resets the lights to
 * black and starts one pulse loop per light pair, 0.15 seconds apart. Hide, or a dunk shot while
 * shown, lets each loop finish its current pulse and then hides the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DunkRunway : SingletonScript<DunkRunway>
{
	public Transform[] leftLights;
	public Transform[] rightLights;
	bool visible;
	
	void OnEnable()
	{
		CourtManager.shootEvent+=shootEvent;
	}
	void OnDisable()
	{
		CourtManager.shootEvent-=shootEvent;
	}
	public void Show()
	{
		visible=true;
		Utilityx.SetVisibility(transform,true);
		foreach( Transform light in leftLights )
		{
			light.GetComponent<Renderer>().material.color=Color.black;
		}
		foreach( Transform light in rightLights )
		{
			light.GetComponent<Renderer>().material.color=Color.black;
		}
		StartCoroutine(ShowHelper());
	}
	IEnumerator ShowHelper()
	{
		// Indexes rightLights with leftLights' count, so rightLights needs at least as many
		// entries.
		for( int i=0; i<leftLights.Length; i++ )
		{
			StartCoroutine(AnimateHelper(leftLights[i]));
			StartCoroutine(AnimateHelper(rightLights[i]));
			yield return new WaitForSeconds(.15f);
		}
	}
	IEnumerator AnimateHelper(Transform t)
	{
		while(visible)
		{	float timer=0;
			float length=1;
			Color startColor=Colorx.Hex("9C4600");
			while(timer<length)
			{
				// Each pulse shrinks the light from 1.7 to 0.7 scale and fades it to black over
				// one second, then rests 0.4 seconds.
				t.localScale=Vector3.Lerp(Vector3.one*1.7f,Vector3.one*0.7f,timer/length);
				t.GetComponent<Renderer>().material.color=Color.Lerp(startColor,Color.black,timer/length);
				timer+=Time.deltaTime;
				yield return null;
			}
			yield return new WaitForSeconds(.4f);
		}
		Utilityx.SetVisibility(transform,false);
	}
	public void Hide()
	{
		visible=false;
	}
	void shootEvent(Player player,Ball ball,ShotType shotType)
	{
		if(!visible)return;
		if(shotType==ShotType.Dunk)
		{
			Hide();
		}
	}
}
