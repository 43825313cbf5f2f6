/*
 * Shows and hides a dialog. Show reveals every child UIButton, enables the blocker colliders,
 * scales the dialog in with BerpIn without scaling z, makes the hierarchy visible and sets
 * Visible. Hide undoes each of these steps. Awake calls Hide, so the dialog starts hidden.
 */
using UnityEngine;
using System.Collections;

public class BuyCurrencyDialog : SingletonScript<BuyCurrencyDialog>
{
	public Collider[] blockers;
	public Transform dialogTransform;
	public AnimationCurve slideInCurve;


	private bool visible = false;
	public bool Visible
	{
		get { return visible; }
	}



	void Awake()
	{
		Hide();
	}

	public void Show()
	{
		UIButton[] buttons = GetComponentsInChildren<UIButton>();
		foreach (UIButton button in buttons)
		{
			button.Show();
		}

		// The blocker colliders are enabled only while the dialog is shown.
		foreach (Collider collider in blockers)
		{
			collider.enabled = true;
		}

		BerpIn berp = BerpIn.BerpInTransform(dialogTransform, 0.4f, 0.3f);
		berp.scaleZ = false;

		Utilityx.SetVisibility(transform, true);

		visible = true;
	}

	/// <summary>
	/// Moves t from its position plus startOffset back toward the position it started at. A curve
	/// value of 0 puts it at the offset and 1 puts it home. There is no final snap, so it stops at
	/// the last value it evaluated.
	/// </summary>
	IEnumerator SlideInTransform(Transform t, float length, Vector3 startOffset)
	{
		float timer = 0.0f;

		Vector3 startPosition = t.localPosition;
		Vector3 targetPos = startPosition + startOffset;

		while (timer < length)
		{
			Vector3 newPos = Vector3.Lerp(targetPos, startPosition, slideInCurve.Evaluate(timer/length));
			t.localPosition = newPos;
			// Unscaled time keeps the slide at real-time speed when the game is slowed or paused.
			timer += Time.unscaledDeltaTime;
			yield return null;
		}
	}

	public void Hide()
	{
		UIButton[] buttons = GetComponentsInChildren<UIButton>();
		foreach (UIButton button in buttons)
		{
			button.Hide();
		}

		foreach (Collider collider in blockers)
		{
			collider.enabled = false;
		}

		Utilityx.SetVisibility(transform, false);

		visible = false;
	}

	void HidePressed()
	{
		Hide();
	}
}
