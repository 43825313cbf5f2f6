using UnityEngine;
using System.Collections;

/// <summary>
/// A black cover over the whole view, drawn by this object's renderer with the cover's opacity as
/// its colour's alpha.
/// </summary>
public class Fader : SingletonScript<Fader>
{
	private float blackOverlay;
	
	/// <summary>
	/// 0 with the cover gone, 1 when fully black.
	/// </summary>
	public float BlackOverlay
	{
		get { return blackOverlay; }
	}
	
	public void Show()
	{
		StopAllCoroutines();
		SetOverlay(1f);
	}
	
	public void Hide()
	{
		StopAllCoroutines();
		SetOverlay(0f);
	}
	
	/// <summary>
	/// Yield on the result to wait until the view is black. Runs on unscaled time, so it also
	/// finishes while the game is slowed or paused.
	/// </summary>
	public Coroutine FadeToBlack(float length)
	{
		StopAllCoroutines();
		return StartCoroutine(FadeHelper(1f, length));
	}
	
	private IEnumerator FadeHelper(float target, float length)
	{
		float start = blackOverlay;
		float timer = 0f;
		
		while (timer < length)
		{
			SetOverlay(Mathf.Lerp(start, target, timer / length));
			timer += Time.unscaledDeltaTime;
			yield return null;
		}
		
		SetOverlay(target);
	}
	
	private void SetOverlay(float alpha)
	{
		blackOverlay = alpha;
		
		Renderer rend = GetComponent<Renderer>();
		if (rend)
		{
			rend.enabled = alpha > 0f;
			rend.material.color = new Color(0f, 0f, 0f, alpha);
		}
	}
}
