/*
 * Displays a level's objective card. It shows only the clock, shots and misses indicators that the
 * current game mode uses, sets the body text from the level's target description, then slides and
 * rotates the card in. AutoHide then waits for a tap, slides the card out, hides it and clears
 * Visible.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ObjectiveUIOld : SingletonScript<ObjectiveUIOld> {

	public CCText bodyText;
	public CCText headerText;

	public Transform clockTransform;
	public Transform shotsTransform;
	public Transform missesTransform;
	
	private bool visible = false;
	public bool Visible {
		get { return visible; }
	}
	
	public void Show (int levelNum) {
		Level level = SingletonScript<LevelManager>.i.LevelForNum (levelNum);
		
		Utilityx.SetVisibility (transform, true);
		visible = true;

		Utilityx.SetVisibility (clockTransform, SingletonScript<GameManager>.i.UsesClock ());
		Utilityx.SetVisibility (shotsTransform, SingletonScript<GameManager>.i.UsesLimitedBalls ());
		Utilityx.SetVisibility (missesTransform, SingletonScript<GameManager>.i.UsesMisses ());

		SingletonScript<UIManager>.i.showDialog.Play ();
		StartCoroutine (SlideInTransform (transform, 0.8f, Vector3.up * 2));
		RotateIn.RotateInTransform (transform, 0.5f, new Vector3 (0, 0, 5));
		bodyText.Text = level.TargetDescription ();
		StartCoroutine (AutoHide ());
	}

	/// <summary>
	/// Unscaled time makes the slide run at real speed when the game is slowed.
	/// </summary>
	IEnumerator SlideInTransform (Transform t, float length, Vector3 startOffset) {
		float timer = 0;
		Vector3 startPosition = t.localPosition;
		Vector3 targetPos = startPosition + startOffset;
		AnimationCurve slideInCurve = SingletonScript<UIManager>.i.slideInCurve;
		
		while (timer < length) {
			// Lerps from the offset position back to the resting one, so the card starts 2 units
			// up and settles into place.
			Vector3 newPos = Vector3.Lerp (targetPos, startPosition, slideInCurve.Evaluate(timer / length));
			t.localPosition = newPos;
			timer += Time.unscaledDeltaTime;
			yield return null;
		}
		
		// Snaps exactly to the resting position, because the loop exits before the curve is
		// evaluated at 1.
		t.localPosition = startPosition;
	}

	IEnumerator SlideOutTransform (Transform t, float length, Vector3 endOffset) {
		float timer = 0;
		Vector3 startPosition = t.localPosition;
		Vector3 targetPos = startPosition + endOffset;
		AnimationCurve slideInCurve = SingletonScript<UIManager>.i.slideInCurve;
		
		while (timer < length) {
			Vector3 newPos = Vector3.Lerp (startPosition, targetPos, slideInCurve.Evaluate(timer / length));
			t.localPosition = newPos;
			timer += Time.unscaledDeltaTime;
			yield return null;
		}
		
		// Returns the transform to its original position after sliding out, so the next Show
		// starts from the same resting spot.
		t.localPosition = startPosition;		
	}
	
	IEnumerator AutoHide () {
		// Input during the first 0.4 s is not checked.
		yield return new WaitForSeconds (0.4f);
		while (!Inputx.InputDown ()) {
			yield return null;
		}
		StartCoroutine (SlideOutTransform (transform, 0.8f, Vector3.up * -2));
		// Waits 0.75 s of scaled time while the slide runs, then hides the card.
		yield return new WaitForSeconds (0.75f);
		Utilityx.SetVisibility (transform, false);
		visible = false;
	}
}
