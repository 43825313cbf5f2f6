/*
 * Shows an accuracy message that pops in and hides itself after three seconds. Each new message
 * restarts that countdown.
 */
using UnityEngine;
using System.Collections;

public class FloatingShotAccuracy : UIScreen
{
	public CCText text;

	Player shootingPlayer = null;

    void OnDisable () {
		s_Instance = null;
    }

    void OnEnable () {
    	s_Instance = this;
    }

	static FloatingShotAccuracy s_Instance = null;
	public static FloatingShotAccuracy i {
		get {
			if(s_Instance == null) {
				s_Instance = FindObjectOfType(typeof (FloatingShotAccuracy)) as FloatingShotAccuracy;
				if (s_Instance == null)
					Debug.Log("Error: There needs to be exactly one FloatingShotAccuracy in the scene.");
			}
			return s_Instance;
		}
	}
	
	public void Hide(bool immediately) {
		if(immediately) Hide();
		else StartCoroutine("HideHelper");
	}
	
	/// <summary>
	/// Hide runs as soon as the coroutine starts, before the first yield.
	/// </summary>
	IEnumerator HideHelper() {
		Hide();
		yield return null;
	}
	
	public void ShowText(string saying) {
		text.Text = saying;
		Show();
		BerpIn.BerpInTransform(text.transform, 0.4f, 0.02f);
		// Both coroutines are started by string name so they can be stopped by name here. This
		// resets the three-second countdown for each new message.
		StopCoroutine("HideHelper");
		StopCoroutine("ShowHelper");
		StartCoroutine("ShowHelper");
	}
	
	IEnumerator ShowHelper() {
		yield return new WaitForSeconds(3);
		Hide(false);
	}
}
