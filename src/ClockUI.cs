/*
 * While visible, shows the court's game clock each frame, and spins the spinner backward for a
 * moment when time is added.
 */
using UnityEngine;
using System.Collections;

public class ClockUI : SingletonScript<ClockUI>
{
	public CCText textMesh;
	public CCText lcdText;
	public Spinner spinner;

	bool visible = false;
	public bool Visible { get { return visible; } }

	void LateUpdate() {
		if(!visible) return;
		
		// At 3 or more, whole seconds are shown, so 7.8 becomes "7s". Below that it shows one
		// decimal, so 2.46 becomes "2.5".
		if(SingletonScript<CourtManager>.i.GameClock >= 3) {
			textMesh.Text = Mathf.FloorToInt(SingletonScript<CourtManager>.i.GameClock) + "s";
		} else {
			textMesh.Text = SingletonScript<CourtManager>.i.GameClock.ToString("0.0");
		}
	}
	
	public void Show() {
		transform.SetVisibility(true);
		visible = true;
	}

	public void Hide() {
		transform.SetVisibility(false);
		visible = false;
	}

	public void AddTime() {
		StartCoroutine(AddTimeHelper());
	}

	IEnumerator AddTimeHelper() {
		// Spins backward for one second, then settles at a slow forward speed.
		spinner.speed = -140;
		
		yield return new WaitForSeconds(1);

		spinner.speed = 15;
	}
}
