/*
 * On startup this hides itself and starts two web requests. The first fetches the newest version
 * number and shows this prompt only if that text parses as an integer greater than currentVersion.
 * The second fills tipText with the downloaded text. Each request is abandoned after 2.5 seconds.
 * Pressing continue hides the prompt and opens the store page.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NewVersionUI : SingletonScript<NewVersionUI> {

	public CCText tipText;
	public UIButton continueButton;
	private int currentVersion = 103;

	
	void Awake () {
		Hide ();

		StartCoroutine (CheckForNewVersion ("https://updates.example/LatestVersion-Num.txt"));
		StartCoroutine (CheckForNewVersionInfo ("https://updates.example/LatestVersion-Info.txt"));
	}

	IEnumerator CheckForNewVersion (string address) {	
		WWW www = new WWW (address);
		float submitTimeout = 2.5f;
		float timer = 0;

		// Polls once per frame using scaled deltaTime, and stops when the request finishes or 2.5
		// s have passed.
		while (timer < submitTimeout && !www.isDone) {
			timer += Time.deltaTime;
			yield return null;
		}
		
		// A request that timed out is ignored even if it has no error. Text "104" shows the
		// prompt, while "103" or "abc" leaves it hidden.
		if (string.IsNullOrEmpty (www.error) && timer < submitTimeout) {
			int gameVersionAvailable = 0;
			bool couldParse = int.TryParse (www.text, out gameVersionAvailable);
			if (couldParse && gameVersionAvailable > currentVersion) {
				Show ();
			}
		}
		www.Dispose ();
	}

	IEnumerator CheckForNewVersionInfo (string address) {	
		WWW www = new WWW (address);
		float submitTimeout = 2.5f;
		float timer = 0;
		
		while (timer < submitTimeout && !www.isDone) {
			timer += Time.deltaTime;
			yield return null;
		}
		
		if (string.IsNullOrEmpty (www.error) && timer < submitTimeout) {
			tipText.Text = www.text;
		}
		www.Dispose ();
	}
	
	public void Show () {
		Utilityx.SetVisibility (transform, true);
		Utilityx.SetCollider (transform, true);
		continueButton.Show ();
	}
	
	public void Hide () {
		Utilityx.SetVisibility (transform, false);
		Utilityx.SetCollider (transform, false);
		continueButton.Hide ();
	}
	
	private void ContinuePressed (UIButton button) {
		SingletonScript<UIManager>.i.PlaySound (UISound.MainButton);
		Hide ();
		Application.OpenURL ("https://play.google.com/store/apps/details?id=com.example.hoopsgame");
	}
}
