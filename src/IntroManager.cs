/*
 * Plays the intro logo sequence and then loads the "Main" scene. Start hides the fader and runs
 * two coroutines side by side: one reveals the battery logo with a sound and a small bounce, and
 * the other keeps the shared animating flag true for four seconds. Start checks that flag every
 * frame, so the intro ends when the timer runs out or on the first input. It then authenticates
 * with Play Game Services, fades to black and loads the scene.
 */
using UnityEngine;
using System.Collections;
using Parse;
using Prime31;

public class IntroManager : MonoBehaviour {
	public Transform batteryTransform;
	
	public AudioClip logoClip;
	
	// Use this for initialization
	private IEnumerator Start () {
		SingletonScript<Fader>.i.Hide();
		
		StartCoroutine(AnimateLogoIn());
		StartCoroutine(AnimateHelper());
		
		// StartCoroutine runs AnimateHelper up to its first yield, so animating is already true
		// when this loop first checks it.
		while(animating && !Inputx.InputDown()){
			yield return null;
		}
		
		PlayGameServices.authenticate();
		
		yield return SingletonScript<Fader>.i.FadeToBlack(1.5f);
		
		Application.LoadLevel("Main");
		yield return null;
	}
	
	private IEnumerator AnimateLogoIn(){
		batteryTransform.GetComponent<Renderer>().enabled = false;
		yield return new WaitForSeconds(0.95f);
		
		SingletonScript<AudioManager>.i.PlayClip(logoClip, 1.0f, 1.0f);
		yield return new WaitForSeconds(0.45f);
		batteryTransform.GetComponent<Renderer>().enabled = true;
		
		float length = 0.25f;
		float timer = 0;
		
		Vector3 startPosition = batteryTransform.transform.localPosition;
		// The logo starts 0.05 units below its rest position and eases back up to it over 0.25
		// seconds.
		Vector3 targetPos = startPosition + (Vector3.up * -0.05f);
		while(timer < length){
			Vector3 newPos = Vector3x.Berp(targetPos, startPosition, timer / length);
			batteryTransform.localPosition = newPos;
			
			timer += Time.unscaledDeltaTime;
			yield return null;
		}
		
		batteryTransform.localPosition = startPosition;
	}
	
	private IEnumerator AnimateHelper(){
		float timer = 0;
		float length = 2.0f + 2.0f;
		animating = true;
		while(timer < length){
			timer += Time.deltaTime;
			yield return null;
		}
		animating = false;
	}
	
	private bool animating;
}
