/*
 * A round label with a self-registering static accessor. It can hide at once, or fade its children
 * over 0.4 seconds and then hide.
 */
using UnityEngine;
using System.Collections;

public class FloatingRound : UIScreen
{
	public CCText text;

	Player shootingPlayer = null;

    void OnDisable () {
		s_Instance = null;
    }

    void OnEnable () {
    	s_Instance = this;
    }

	/// <summary>
	/// Set by OnEnable and cleared by OnDisable, so the accessor searches the scene only when no
	/// instance is enabled.
	/// </summary>
	static FloatingRound s_Instance = null;
	public static FloatingRound i {
		get {
			if(s_Instance == null) {
				s_Instance = FindObjectOfType(typeof (FloatingRound)) as FloatingRound;
				if (s_Instance == null)
					Debug.Log("Error: There needs to be exactly one FloatingRound in the scene.");
			}
			return s_Instance;
		}
	}

	public void Hide(bool immediately) {
		if(immediately) Hide();
		else StartCoroutine(HideHelper());
	}
	
	IEnumerator HideHelper() {
		FadeOut.FadeOutChildren(transform, 0.4f, 0f);
		// Hides just before the 0.4 s fade ends.
		yield return new WaitForSeconds(0.38f);
		Hide();
	}
}
