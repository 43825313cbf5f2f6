/*
 * Slides a text banner down into place to show a message, then slides it back up. Start records
 * the resting local position, parks the banner 0.75 units above it and hides it at once. Show sets
 * the text, makes the banner visible, and runs a half-second slide-in alongside a 2.2-second timer
 * that starts the slide-out.
 */
using UnityEngine;
using System.Collections;

public class AchievementUI : SingletonScript<AchievementUI> 
{
	public CCText text;
	
	private Vector3 startLocalPos;
	
	void Start() 
	{
		startLocalPos = transform.localPosition;
		transform.localPosition = startLocalPos + new Vector3(0, 0.75f, 0);
		Hide(true);
	}
	
	public void Show(string message) 
	{
		text.Text = message;
		Utilityx.SetVisibility(transform, true);
		StartCoroutine(ShowHelper());
		
		StartCoroutine(WaitHelper());
	}
	
	private IEnumerator WaitHelper() 
	{
		// The 2.2 s wait starts together with the 0.5 s slide-in, so the banner rests in place for
		// about 1.7 s before it slides out.
		yield return new WaitForSeconds(2.2f);
		Hide();
	}
	
	public void Hide(bool immediately = false) 
	{
		if(immediately) 
		{
			Utilityx.SetVisibility(transform, false);
		}
		else 
		{
			StartCoroutine(HideHelper());
		}
	}
	
	private IEnumerator ShowHelper() 
	{
		float timer = 0f;
		float length = 0.5f;
		while(timer < length) 
		{
			// The eased offset runs from 0.75 down to 0 as timer / length goes from 0 to 1, and
			// the line after the loop snaps to the exact resting spot.
			transform.localPosition = startLocalPos + new Vector3(0, Mathfx.Berp(0.75f, 0.0f, timer / length), 0);
			timer += Time.deltaTime;
			yield return null;
		}
		transform.localPosition = startLocalPos;
	}
	
	private IEnumerator HideHelper() 
	{
		float timer = 0f;
		float length = 0.5f;
		while(timer < length) 
		{
			transform.localPosition = startLocalPos + new Vector3(0, Mathfx.Berp(0.0f, 0.75f, timer / length), 0);
			timer += Time.deltaTime;
			yield return null;
		}
		transform.localPosition = startLocalPos + new Vector3(0, 0.75f, 0);
	}
}
