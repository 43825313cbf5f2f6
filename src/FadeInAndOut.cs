/*
 * Loops forever: waits delay seconds, then lerps the renderer's color from start to middle and
 * from middle to end, each half taking fadeTime/2. With fadeTime=1, each leg takes 0.5 seconds.
 */
using UnityEngine;
using System.Collections;

public class FadeInAndOut : MonoBehaviour {
	public Color fadeStartColor;
	public Color fadeMiddleColor;
	public Color fadeEndColor;
	public float delay=1;
	public float fadeTime=1;
	
	IEnumerator Start () {
		while(true)
		{
			yield return new WaitForSeconds(delay);
			float timer=0;
			float length=fadeTime*.5f;
			while(timer<length)
			{
				GetComponent<Renderer>().material.color=Color.Lerp(fadeStartColor,fadeMiddleColor,timer/length);
				timer+=Time.deltaTime;
				yield return null;
			}
			timer=0;
			length=fadeTime*.5f;
			while(timer<length)
			{
				GetComponent<Renderer>().material.color=Color.Lerp(fadeMiddleColor,fadeEndColor,timer/length);
				timer+=Time.deltaTime;
				yield return null;
			}
		}
	}
}
