/*
 * Shows a floating tutorial text that slides in and then waits until a game is running before
 * fading and sliding away. The static i property finds the single scene instance and caches it;
 * OnEnable and OnDisable keep that cache in step.
 */
using UnityEngine;
using System.Collections;

public class FloatingTutorial : UIScreen {

	public CCText text;
	public Transform textTransform;

	private static FloatingTutorial s_Instance = null;
	public static FloatingTutorial i {
		get {
			if (s_Instance == null) {
				s_Instance = FindObjectOfType(typeof (FloatingTutorial)) as FloatingTutorial;
				// If no instance is found, this only logs, and i returns null.
				if (s_Instance == null) Debug.Log("Error: There needs to be exactly one FloatingTutorial in the scene.");
			}
			return s_Instance;
		}
	}

	void OnDisable() {
		s_Instance = null;
	}

	void OnEnable() {
		s_Instance = this;
	}

	public override void Show() {
		base.Show();
		SlideIn.SlideInTransform(textTransform, 1.6f, Vector3.up*6f);
		StartCoroutine(HideHelper());
	}

	IEnumerator HideHelper() {
		// The text stays on screen, however long, until the court reports a game in progress.
		while (!CourtManager.i.GameOn) {
			yield return null;
		}

		yield return new WaitForSeconds(0.6f);
		FadeOut.FadeOutChildren(transform, 0.4f, 0f);
		// The slide and the 0.4 s fade start together; Hide runs 0.38 s later.
		SlideOut.SlideOutTransform(textTransform, 1f, Vector3.up*-0.8f);
		yield return new WaitForSeconds(0.38f);
		Hide();		
	}
}
