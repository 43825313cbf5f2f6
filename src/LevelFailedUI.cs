/*
 * Failure banner that starts hidden. When Show runs it slides in with a reason, and it hides
 * itself about 3.2 s later.
 */
using UnityEngine;
using System.Collections;

public class LevelFailedUI : SingletonScript< LevelFailedUI > {
	public CCText headerText;
	public CCText bodyText;
	
	void Awake() {
		Utilityx.SetVisibility(transform, false);
	}
	
	public void Show(EndGameType endType) {
		Utilityx.SetVisibility(transform, true);
		// Started by name, so StopCoroutine with the same string can end it.
		StartCoroutine("AnimationHelper");
		
		var level = LevelManager.i.LevelForNum(GameManager.i.CurrentLevel);
		// Reasons are checked in this order and the first match wins; if none match, bodyText
		// keeps its earlier text.
		if(endType == EndGameType.TooManyMisses) {
			bodyText.Text = "TOO MANY MISSES";
		} else if(LevelManager.i.LevelRequiresShotsInARow() && PlayerManager.i.MainPlayer.ShotsInARow < level.shotsInARow) {
			bodyText.Text = "NOT ENOUGH SHOTS IN A ROW";
		} else if(LevelManager.i.LevelRequiresDunks() && PlayerManager.i.MainPlayer.Dunks < level.dunks) {
			bodyText.Text = "NOT ENOUGH DUNKS";
		} else if(LevelManager.i.LevelRequiresPerfectShots() && PlayerManager.i.MainPlayer.PerfectShots < level.perfectShots) {
			bodyText.Text = "NOT ENOUGH PERFECT SHOTS";
		} else if(LevelManager.i.LevelRequiresPerfectDunks() && PlayerManager.i.MainPlayer.PerfectDunks < level.perfectDunks) {
			bodyText.Text = "NOT ENOUGH PERFECT DUNKS";
		} else if(CourtManager.i.OurScore() < level.NextTarget()) {
			bodyText.Text = "NOT ENOUGH POINTS";
		}
	}
	
	/// <summary>
	/// Waits 3 s after starting the slide-in, then starts the slide-out and hides the panel 0.21 s
	/// later.
	/// </summary>
	IEnumerator AnimationHelper() {
		SlideIn.SlideInTransform(transform, 0.3f, Vector3.up * -0.75f);
		yield return new WaitForSeconds(3);
		SlideOut.SlideOutTransform(transform, 0.3f, Vector3.up * -0.75f);
		yield return new WaitForSeconds(0.21f);
		Hide();
	}
	
	public void Hide() {
		Utilityx.SetVisibility(transform, false);
	}
}
