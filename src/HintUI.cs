/*
 * Panel showing the current level's hint text. It starts hidden from Awake, Show fills the text
 * and reveals the panel and continue button, and ContinuePressed plays a sound and hides it again.
 */
using UnityEngine;

public class HintUI : SingletonScript< HintUI > {
	public CCText tipText;
	public UIButton continueButton;
	
	private bool visible = false;
	public bool Visible {get {return visible;}}
	
	void Awake() {
		Hide();
	}
	
	public void Show() {
		var levelNum = GameManager.i.CurrentLevel;
		tipText.Text = LevelManager.i.Levels[levelNum].hint;
		
		Utilityx.SetVisibility(transform, true);
		continueButton.Show();
		visible = true;
	}
	
	public void Hide() {
		Utilityx.SetVisibility(transform, false);
		continueButton.Hide();
		visible = false;
	}
	
	void ContinuePressed(UIButton button) {
		UIManager.i.PlaySound(UISound.MainButton);
		Hide();
	}
}
