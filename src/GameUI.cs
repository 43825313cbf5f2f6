/*
 * Picks which HUD widgets to show for the current game type, difficulty and level rules, sliding
 * each onto screen, and hides them for dunks, the last shot, or all at once. Level objectives fill
 * two ObjectiveUI slots in order.
 */
using UnityEngine;
using System.Collections;

public class GameUI : SingletonScript<GameUI> 
{
	public ObjectiveUI[] objectiveUIs;
	
	
	public void Show()
	{	
		// Nothing is shown while the tutorial is up.
		if(Tutorial.i.Visible) return;

		PauseButton.i.Show();
		
		SlideIn.SlideInTransform(PauseButton.i.transform, 0.55f, Vector3.right * -0.2f);
	
		if(GameManager.i.GameType == GameType.ArcadeMultiplayer)
		{
			MultiplayerScoreUI.i.Show();
			
		}
		else if(GameManager.i.GameType == GameType.Challenges || LevelManager.i.ModeUsesScore())
		{
			// The slide runs only when the score is hidden, so a repeat Show does not replay it.
			if(!ScoreUI.i.Visible)
			{
				SlideIn.SlideInTransform(ScoreUI.i.transform, 0.65f, Vector3.right * 0.8f);
			}
			ScoreUI.i.Show();
		}
		
		if(GameManager.i.GameType == GameType.Challenges)
		{
			ThreeBallsUI.i.Show();
			SlideIn.SlideInTransform(ThreeBallsUI.i.transform, 0.65f, Vector3.up * -0.3f);
			
			DunkPowerUI.i.Show();
			SlideIn.SlideInTransform(DunkPowerUI.i.transform, 0.55f, Vector3.right * -0.2f);
			
			if(GameManager.i.GameDifficulty != GameDifficulty.Easy)
			{
				PowerUI.i.Show();
				SlideIn.SlideInTransform(PowerUI.i.transform, 0.55f, Vector3.right * -0.3f);
			}
			
			if(GameManager.i.GameDifficulty == GameDifficulty.Hard)
			{
				WindUI.i.Show(GameManager.i.UsesMisses());
				SlideIn.SlideInTransform(WindUI.i.transform, 0.55f, Vector3.right * -0.3f);
			}
		}
		else if(GameManager.i.GameType == GameType.ArcadeMultiplayer)
		{
			//none
		}
		else
		{
			if(GameManager.i.GameType == GameType.Defender)
			{
				ThreeBallsUI.i.Show();
				SlideIn.SlideInTransform(ThreeBallsUI.i.transform, 0.65f, Vector3.up * -0.3f);
			
				DunkPowerUI.i.Show();
				SlideIn.SlideInTransform(DunkPowerUI.i.transform, 0.55f, Vector3.right * -0.2f);
				
				if(GameManager.i.GameDifficulty != GameDifficulty.Easy)
				{
					PowerUI.i.Show();
					SlideIn.SlideInTransform(PowerUI.i.transform, 0.55f, Vector3.right * -0.3f);
				}
			}
		}
			
		if(GameManager.i.GameType == GameType.Challenges)
		{		
			LimitsUI.i.Show();
			SlideIn.SlideInTransform(LimitsUI.i.transform, 0.55f, Vector3.right * 0.3f);
			
			PowerUI.i.Show();
			SlideIn.SlideInTransform(PowerUI.i.transform, 0.55f, Vector3.right * -0.3f);
			
			DunkPowerUI.i.Show();
			SlideIn.SlideInTransform(DunkPowerUI.i.transform, 0.55f, Vector3.right * -0.2f);
			
			if(GameManager.i.UsesMisses())
			{
				MissesUI.i.Show();
				SlideIn.SlideInTransform(MissesUI.i.transform, 0.55f, Vector3.right * 0.3f);
			}
			
			if(LevelManager.i.LevelUsesWind())
			{
				WindUI.i.Show(GameManager.i.UsesMisses());
				SlideIn.SlideInTransform(WindUI.i.transform, 0.55f, Vector3.right * -0.3f);
			}
		
			// Objectives are added only while the first slot is empty, so they are not re-added
			// once shown.
			if(!objectiveUIs[0].Visible)
			{
				if(LevelManager.i.LevelRequiresShotsInARow())
				{
					ShowObjective(AltObjectiveType.ShotsInARow);
				}
				
				if(LevelManager.i.LevelRequiresPerfectShots())
				{
					ShowObjective(AltObjectiveType.PerfectShots);
				}
				
				if(LevelManager.i.LevelRequiresDunks())
				{
					ShowObjective(AltObjectiveType.Dunks);	
				}
				
				if(LevelManager.i.LevelRequiresPerfectDunks())
				{
					ShowObjective(AltObjectiveType.PerfectDunks);
				}
				

			}
		}
	}
	
	/// <summary>
	/// Fills slot 0 first and slot 1 after; when both are taken, a later objective goes into slot 1
	/// again.
	/// </summary>
	void ShowObjective(AltObjectiveType t)
	{
		if(!objectiveUIs[0].Visible)
		{
			objectiveUIs[0].Show(t);
			SlideIn.SlideInTransform(objectiveUIs[0].transform, 0.55f, Vector3.right * 0.3f);
		}
		else
		{
			objectiveUIs[1].Show(t);
			SlideIn.SlideInTransform(objectiveUIs[1].transform, 0.55f, Vector3.right * 0.3f);
		}
	}
	
	public void HideForDunk()
	{
		PauseButton.i.Hide();
		LimitsUI.i.Hide();
		PowerUI.i.Hide();
		MissesUI.i.Hide();
		WindUI.i.Hide();
		ChainUI.i.Hide(true);
		ThreeBallsUI.i.Hide();
	}	
	
	public void HideForLastShot()
	{
		StartCoroutine( HideForLastShotHelper() );
	}
	
	/// <summary>
	/// Slides the widgets out first, then hides them once the slides have had time to finish.
	/// </summary>
	IEnumerator HideForLastShotHelper()
	{
		SlideOut.SlideOutTransform(PauseButton.i.transform, 0.55f, Vector3.right * -0.3f);
		SlideOut.SlideOutTransform(PowerUI.i.transform, 0.55f, Vector3.right * -0.3f);
		SlideOut.SlideOutTransform(DunkPowerUI.i.transform, 0.55f, Vector3.right * -0.3f);
		SlideOut.SlideOutTransform(ThreeBallsUI.i.transform, 0.55f, Vector3.up * -0.3f);
		
		float timer = 0;
		float length = 0.45f;
		
		// Waits 0.45 seconds for the slide-outs; unscaled time keeps the wait in real time when
		// the game is slowed.
		while(timer < length)
		{
			timer += Time.unscaledDeltaTime;
			yield return null;
		}
		
		PowerUI.i.Hide();
		PauseButton.i.Hide();
		ChainUI.i.Hide(true);
		DunkPowerUI.i.Hide(false);
		MissesUI.i.Hide();
		WindUI.i.Hide();
	}
		
	public void HideAll( bool force = false )
	{
			
		PauseButton.i.Hide();
			
		// && binds tighter than ||, so force skips the GameManager check; the FindObjectOfType
		// test keeps GameManager.i from being read when none exists.
		if(force || FindObjectOfType(typeof(GameManager)) != null && GameManager.i.GameType == GameType.Challenges)
		{
			ScoreUI.i.Hide();
		
			foreach(ObjectiveUI o in objectiveUIs)
			{
				o.Hide();
			}
		}
		
		PowerUI.i.Hide();
		
		LimitsUI.i.Hide();
		
		ChainUI.i.Hide( true );
		DunkPowerUI.i.Hide( false );
		
		MissesUI.i.Hide();
		
		WindUI.i.Hide();
		
		ThreeBallsUI.i.Hide();
		
		OnFireUI.i.Hide( true );
		
		MultiplayerScoreUI.i.Hide();
		
		objectiveUIs[0].Hide();
		objectiveUIs[1].Hide();
	}
}
