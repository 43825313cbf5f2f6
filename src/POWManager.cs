/*
 * Shows a short message that slides in, stays for two seconds and fades out, after which the text
 * is cleared and its renderer is turned off. ShowText restarts the animation by name, so a new
 * message cuts the running one short; Hide stops it and hides the whole object.
 */
using UnityEngine;
using System.Collections;

public class POWManager : SingletonScript<POWManager> {
	public CCText text;
	public Renderer textRenderer;
	
	private bool visible;

	void Awake () {
		Reset();
	}
	
	public void Reset(){
		text.Text = string.Empty;
	}
	
	public void ShowText(string message){
		text.Text = message;
		StopCoroutine("AnimationHelper");
		StartCoroutine("AnimationHelper");
	}
	
	private IEnumerator AnimationHelper(){
		SlideIn.SlideInTransform(textRenderer.transform, 0.5f, (Vector3.right * 2.0f));
		yield return new WaitForSeconds(2.0f);
		FadeOut.FadeOutTransform(textRenderer.transform, 0.2f);
		yield return new WaitForSeconds(0.21f);
		text.Text = string.Empty;
		text.GetComponent<Renderer>().enabled = false;
	}
	
	public void Show(){
		Utilityx.SetVisibility(transform, true);
		visible = true;
	}
	
	public void Hide(){
		StopAllCoroutines();
		Utilityx.SetVisibility(transform, false);
		visible = false;
	}
}
