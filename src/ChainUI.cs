/*
 * Shows a banner with the current count of consecutive made shots and plays particles. After a
 * delay it fades the banner and hides it. Show starts the timed hide, and Hide can cut it short or
 * start the same timed hide.
 */
using UnityEngine;
using System.Collections;

public class ChainUI : SingletonScript<ChainUI>
{
	public CCText textMesh;
	public ParticleSystem particles;
	
	public AudioClip burnClip;

	bool visible = false;
	public bool Visible { get { return visible; } }

	void Awake() {
		particles.Stop();
	}
	
	public void Show(Player p, int shots) {
		textMesh.Text = shots + " shots in a Row!".ToUpper();
		// The label text changes even when the banner stays hidden. Showing is skipped if the
		// banner is already up, the player is dunking, or the last ball was shot.
		if(visible || p.IsDunking() || SingletonScript<GameManager>.i.ShotLastBall) return;
		transform.SetColor(Color.white);
		transform.SetVisibility(true);
		visible = true;
		particles.Play();

		// Stopping the coroutine by name ends any earlier hide, such as one started by
		// Hide(false), so only one countdown runs.
		StopCoroutine("HideHelper");
		StartCoroutine("HideHelper");
	}
	
	public void Hide(bool immediately = true) {
		if(immediately) {
			particles.Stop();
			transform.SetVisibility(false);
			visible = false;
		} else {
			StartCoroutine("HideHelper");
		}
	}
	
	IEnumerator HideHelper() {
		float timer = 0;
		float length = 3;
		while(timer < length) {
			// Unscaled time keeps the countdown going while the game's time scale is slowed or
			// zero.
			timer += Time.unscaledDeltaTime;
			yield return null;
		}
		particles.Stop();
		// Fades from white to transparent over half a second. The 1.2 second wait below outlasts
		// the fade before the banner is switched off.
		FadeColor.FadeChildren(transform, 0.5f, Color.white, Colorx.transparentWhite, 0f);
		
		timer = 0;
		length = 1.2f;
		while(timer < length) {
			timer += Time.unscaledDeltaTime;
			yield return null;
		}
		transform.SetVisibility(false);
		visible = false;
	}
}
