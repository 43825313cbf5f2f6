/*
 * Flash stores a word and, over length seconds, lerps wordScale from maxSize to minSize and
 * wordColor from 1 to 0. It then destroys the whole GameObject, so each instance flashes only
 * once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FlashingWord : MonoBehaviour {
	public GUISkin mainSkin;
	string word;
	float wordScale;
	float wordColor;
	Rect rect=new Rect(0,40f,Screen.width,Screen.height*.8f);
	// Use this for initialization
	void Start () {
	}
	public void Flash( string tword, float maxSize, float minSize, float length )
	{
		word=tword;
		StartCoroutine(FlashHelper(maxSize,minSize,length));
	}
	IEnumerator FlashHelper(float maxSize, float minSize, float length)
	{
		float timer=0;
		while(timer<length)
		{
			wordScale=Mathf.Lerp(maxSize,minSize,timer/length);
			wordColor=Mathf.Lerp(1,0,timer/length);
			timer+=Time.deltaTime;
			yield return null;
		}
		Destroy(gameObject);
	}
}
