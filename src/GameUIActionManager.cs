/*
 * Handles the pause-menu buttons: playing the button sound, leaving for level select, or quitting.
 */
using UnityEngine;

public class GameUIActionManager : MonoBehaviour 
{
	private void ResumeButtonPressed()
	{
		UIManager.i.PlaySound(UISound.MainButton);
	}
	private void RetryButtonPressed()
	{
		
	}
	private void ContinueButtonPressed()
	{
		LevelScreen.i.Hide();
		GameManager.i.SwitchToLevelSelect();
	}
	private void QuitButtonPressed()
	{
		UIManager.i.PlaySound(UISound.MainButton);
		GameManager.i.Quit();
	}
}
