/*
 * Runs a turn-based arcade match in which two players take turns, each round belonging to one
 * player chosen by round parity. NewGame dresses the opponent and moves one player off court. The
 * game start event then calls NewRound, and each game clock expiry calls EndRound. EndRound waits
 * for the shot, the dunk and the score count to finish before it starts the next round or ends the
 * game. While the local player is active, ArcadeHelper gives the ball back after every shot. The
 * event handlers are attached only while the component is enabled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MultiplayerGameManager : SingletonScript<MultiplayerGameManager> {
	public bool multiplayerGame;
	
	public int opponentProfileID = 1001;
	public int opponentBodyID = 1101;
	public int opponentBallID = 1501;
	public int opponentJerseyID = 1201;
	public int opponentShortsID = 1301;
	public int opponentShoesID = 1401;
	
	/// <summary>
	/// The number of rounds in a match: with 2, rounds 0 and 1 are played, one for each player.
	/// </summary>
	private int roundCount = 2;
	private int roundNumber;
	private Player activePlayer;
	
	/// <summary>
	/// Cleared at the start of each ArcadeHelper pass; when the game uses misses, the wait after a
	/// shot also waits for this flag.
	/// </summary>
	private bool hasScoredOrMissedBall;

	void OnEnable() {
		GameManager.endGameEvent += endGameEvent;
		GameManager.startGameEvent += startGameEvent;
		CourtManager.gameClockExpiredEvent += gameClockExpiredEvent;
  }

  void OnDisable() {
		GameManager.endGameEvent -= endGameEvent;
		GameManager.startGameEvent -= startGameEvent;
		CourtManager.gameClockExpiredEvent -= gameClockExpiredEvent;
  }
	
	public void NewGame(){
		if(SingletonScript<GameManager>.i.GameType != GameType.ArcadeMultiplayer)
			return;
	
		// Setup players
		SingletonScript<PlayerManager>.i.OpponentPlayer.GetComponentInChildren<MultipartCharacter>().Setup(opponentProfileID, opponentBodyID, opponentJerseyID, opponentShortsID, opponentShoesID);
		
		if(SingletonScript<MultiplayerManager>.i.isServer){
			// Both sides keep the server's player on court: on the server that is MainPlayer and
			// on the client it is OpponentPlayer, which matches what ActivePlayer returns while
			// roundNumber is -1.
			SingletonScript<PlayerManager>.i.OpponentPlayer.transform.position = new Vector3(-100, 0, 0);
		}
		else{
			SingletonScript<PlayerManager>.i.MainPlayer.transform.position = new Vector3(-100, 0, 0);
		}
		
		// -1 marks the state before the first round for ActivePlayer; NewRound increments before
		// use, so the first round is 0.
		roundNumber = -1;
		SingletonScript<GameCamera>.i.FollowPlayer(ActivePlayer(), true);
	}
	
	// Called by GameManager upon game start.
	private void startGameEvent(GameType gt){
		if(SingletonScript<GameManager>.i.GameType != GameType.ArcadeMultiplayer)
			return;
	
		NewRound();
	}
	
	private void NewRound(){
		roundNumber++;
		
		// Only the device whose local player is active gets swipe input; the other device just
		// watches.
		if(SingletonScript<PlayerManager>.i.MainPlayer == ActivePlayer()){
			SingletonScript<ShootManager>.i.StartSwipeInput();
		}
		else{
			SingletonScript<ShootManager>.i.StopSwipeInput();
		}
		
		SingletonScript<GameCamera>.i.FollowPlayer(ActivePlayer(), true);
		
		// Each round restarts the clock at 20 seconds, and the clock's expiry event drives
		// EndRound.
		SingletonScript<CourtManager>.i.GameClock = 20.0f;
		SingletonScript<CourtManager>.i.GameClockActive = true;
	
		// Setup players
		if(ActivePlayer() == SingletonScript<PlayerManager>.i.MainPlayer){
			SingletonScript<GameManager>.i.PlaceCharacter(ActivePlayer(), -1);
			SingletonScript<GameManager>.i.GiveBall(ActivePlayer(), true);
		
			// Started by name so that EndRound can stop it with StopCoroutine("ArcadeHelper").
			StartCoroutine("ArcadeHelper");
	
			SingletonScript<PowerUI>.i.Show();
			SingletonScript<DunkPowerUI>.i.Show();
			SingletonScript<LimitsUI>.i.Show();
			
			// The waiting player is moved to x = -100, off the court.
			InactivePlayer().transform.position = new Vector3(-100, 0, 0);
		}
		else{
			SingletonScript<PowerUI>.i.Hide();
			SingletonScript<DunkPowerUI>.i.Hide(false);
			SingletonScript<LimitsUI>.i.Hide();
		}
	}
	
	private void EndRound(){
		SingletonScript<CourtManager>.i.GameClockActive = false;
		StopCoroutine("ArcadeHelper");
		StartCoroutine(EndRoundHelper());
	}
	
	private IEnumerator EndRoundHelper(){
		// Waits for any shot in flight or dunk, then for the score count, so the round's last
		// points are counted before moving on.
		while(SingletonScript<BallManager>.i.ShootingBall() || SingletonScript<DunkManager>.i.Dunking){
			yield return null;
		}
		
		while(SingletonScript<ScoreUI>.i.CountingPoints){
			yield return null;
		}
		yield return new WaitForSeconds(0.5f);
		
		// With roundCount 2: after round 0, 0 >= 1 is false so NewRound runs; after round 1 the
		// game ends with MultiplayerOver.
		if(roundNumber >= roundCount - 1)
			SingletonScript<GameManager>.i.EndGame(EndGameType.MultiplayerOver);
		else
			NewRound();
			
	}
	
	private IEnumerator ArcadeHelper(){
		int counter = 0;
		while(true){
			hasScoredOrMissedBall = false;
			// Wait for us to start shooting
			while(ActivePlayer().HoldingBall != null){
				yield return null;
			}
			
			// Wait for ball to start flying
			float shootDelay = SingletonScript<BallManager>.i.BallForID(SingletonScript<StoreManager>.i.BaseBallID()).shootingSpeed * 2.8f;
			yield return new WaitForSeconds(shootDelay);
			
			// Then waits until the shot is resolved, the game is active and the last ball has not
			// been shot.
			while(ActivePlayer().HoldingBall != null
			|| ActivePlayer().IsShooting()
			|| !SingletonScript<GameManager>.i.GameActive()
			|| SingletonScript<GameManager>.i.ShotLastBall
			|| (SingletonScript<GameManager>.i.UsesMisses() && !hasScoredOrMissedBall)
			){
				yield return null;
			}
			
			// The counter goes 0, 1, 2 (place), 1, 2 (place), and so on, so PlaceCharacter runs on
			// the third pass and then on every second pass, or at once after 5 shots in a row.
			// Otherwise only the ball is given back.
			if(counter == 2 || ActivePlayer().ShotsInARow >= 5){
				SingletonScript<GameManager>.i.PlaceCharacter(ActivePlayer(), -1);
				SingletonScript<GameManager>.i.GiveBall(ActivePlayer(), false);
				counter = 0;
			}
			else{
				SingletonScript<GameManager>.i.GiveBall(ActivePlayer(), false);
			}
			SingletonScript<GameCamera>.i.FollowPlayer(ActivePlayer(), true);
			counter++;
		}
	}
	
	/// <summary>
	/// Only acts in multiplayer games, where it closes the current round.
	/// </summary>
	private void gameClockExpiredEvent(){
		if(SingletonScript<GameManager>.i.MultiplayerGame){
			EndRound();
		}
	}
	
	private void endGameEvent(EndGameType endType, int level){
	}
	
	/// <summary>
	/// Before the first round the server's player is active. After that, round parity is compared
	/// with the main player's PlayerNum: with PlayerNum 1, the main player is active in rounds 1, 3
	/// and so on, and the opponent in rounds 0, 2 and so on.
	/// </summary>
	public Player ActivePlayer(){
		if(roundNumber == -1)
			return SingletonScript<MultiplayerManager>.i.isServer ? SingletonScript<PlayerManager>.i.MainPlayer : SingletonScript<PlayerManager>.i.OpponentPlayer;
		else if(roundNumber % 2 == SingletonScript<PlayerManager>.i.MainPlayer.PlayerNum)
			return SingletonScript<PlayerManager>.i.MainPlayer;
		else
			return SingletonScript<PlayerManager>.i.OpponentPlayer;
	}
	
	/// <summary>
	/// Mirrors ActivePlayer branch by branch, returning the other player in each case.
	/// </summary>
	public Player InactivePlayer(){
		if(roundNumber == -1)
			return !SingletonScript<MultiplayerManager>.i.isServer ? SingletonScript<PlayerManager>.i.MainPlayer : SingletonScript<PlayerManager>.i.OpponentPlayer;
		else if(roundNumber % 2 == SingletonScript<PlayerManager>.i.MainPlayer.PlayerNum)
			return SingletonScript<PlayerManager>.i.OpponentPlayer;
		else
			return SingletonScript<PlayerManager>.i.MainPlayer;
	}
}
