/*
 * Each time the button is shown, slides it from its position plus offset back to that position
 * over length seconds, moving along Vector3x.Berp. Input is blocked while it moves.
 */
using System.Collections;
using UnityEngine;

public class UIButtonSlider:MonoBehaviour
{
	public Vector3 offset;
	public float length = 1;
	
	void ShowButton()
	{
		StartCoroutine(AnimateInHelper(offset, length));
	}
	
	IEnumerator AnimateInHelper(Vector3 offset, float length)
	{
		UIButton button = GetComponent<UIButton>();
		float timer = 0;
		// Real time is used, so the slide ignores Time.timeScale. A length of 0 skips the loop and
		// snaps to the end.
		float startTime = Time.realtimeSinceStartup;
		button.AcceptsInput = false;
		Vector3 startPos = transform.position+offset;
		Vector3 endPos = transform.position;
		while (timer < length)
		{
			transform.position = Vector3x.Berp(startPos, endPos, timer/length);
			timer = Time.realtimeSinceStartup-startTime;
			yield return null;
		}
		transform.position = endPos;
		button.AcceptsInput = true;
	}
}
