/*
 * A floating label that follows the shooting player's hips while shown. After about 1.8 seconds it
 * fades out, hides itself and asks the dunk manager to hide. It registers as the static instance
 * and subscribes to the court's shoot event only while enabled.
 */
using UnityEngine;
using System.Collections;

public class FloatingDunkName : UIScreen
{
	public CCText text;

	Player shootingPlayer = null;
	
    void OnDisable () {
		s_Instance = null;
		// Unsubscribing here stops the static event from holding a reference to a disabled
		// instance.
		CourtManager.shootEvent -= shootEvent;
    }

    void OnEnable () {
    	s_Instance = this;
		CourtManager.shootEvent += shootEvent;
    }

	static FloatingDunkName s_Instance = null;
	public static FloatingDunkName i {
		get {
			// Searches the scene when no enabled instance has registered itself. If none is found,
			// it logs a message and returns null.
			if(s_Instance == null) {
				s_Instance = FindObjectOfType(typeof (FloatingDunkName)) as FloatingDunkName;
				if (s_Instance == null)
					Debug.Log("Error: There needs to be exactly one FloatingDunkName in the scene.");
			}
			return s_Instance;
		}
	}
	
	public override void Show() {
		base.Show();
		transform.position = shootingPlayer.HipsPosition() + Vector3.up*-3.5f + Vector3.forward*2;
		BerpIn.BerpInTransform(text.transform, 1, 0.02f);
		StartCoroutine(HideHelper());
	}
	
	IEnumerator HideHelper() {
		yield return new WaitForSeconds(1.4f);
		FadeOut.FadeOutChildren(transform, 0.4f, 0f);
		// Waits slightly less than the 0.4 s fade, so the hide lands as the fade ends.
		yield return new WaitForSeconds(0.38f);
		shootingPlayer = null;
		SingletonScript<DunkManager>.i.Hide(false);
		Hide();
	}

	void LateUpdate() {
		if(shootingPlayer == null) return;
		// The offset puts the label 3.5 units below and 2 units in front of the hips. Repeating it
		// each frame keeps the label tracking the player.
		transform.position = shootingPlayer.HipsPosition() + Vector3.up*-3.5f + Vector3.forward*2;
	}
	
	void shootEvent(Player player, Ball ball, ShotType shotType) {
		if(shootingPlayer != null) return;
	}
}
