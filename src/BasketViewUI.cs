/*
 * Show turns on basketCamera and this object's renderer, then turns both off again after three
 * seconds. Awake starts them off.
 */
using UnityEngine;
using System.Collections;

public class BasketViewUI : SingletonScript<BasketViewUI>
{
	public Camera basketCamera;
	private bool visible = false;

	void Awake()
	{
		basketCamera.enabled = false;
		GetComponent<Renderer>().enabled = false;
	}

	public void Show()
	{
		basketCamera.enabled = true;
		GetComponent<Renderer>().enabled = true;
		visible = true;

		// Each Show starts its own timer, so a second Show within three seconds is cut short by
		// the first timer.
		StartCoroutine(HideHelper());
	}

	IEnumerator HideHelper()
	{
		yield return new WaitForSeconds(3.0f);
		GetComponent<Renderer>().enabled = false;
		visible = false;
		basketCamera.enabled = false;
	}
}
