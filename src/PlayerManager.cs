/*
 * Owns the Player objects of a match: it builds them for a new game, answers lookups by number and
 * team, and clears them when a level loads. SetupPlayers creates the local player, an opponent in
 * multiplayer games and a guard in Defender games, giving host and client mirrored team and player
 * numbers. It also keeps the big-heads option, stored in PlayerPrefs and announced through
 * changeBigHeadsEvent, and switches collisions between players and balls on or off.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PlayerManager : SingletonScript<PlayerManager>
{
	Player mainPlayer;
	Player opponentPlayer;
	
	List<Player> players;

	public AudioClip startMoveClip;
	public AudioClip[] endMoveClips;
	public AudioClip[] footstepClips;
	public AudioClip[] jumpClips;
	public AudioClip[] landClips;
	public AudioClip[] clapClips;
	public AudioClip dunkStepsClip;
	public AudioClip enlargeHeadClip;
	public AudioClip shrinkHeadClip;
	
	public bool bigHeads;
	
	/// <summary>
	/// -1 means no opponent chosen; SetupPlayers then calls RandomizeOpponent.
	/// </summary>
	private int opponentID = -1;
	
	public static int characterCount = 4;
	
	public static event Action<bool> changeBigHeadsEvent;
	
	public Player MainPlayer{
		get{return mainPlayer;}
		set{mainPlayer = value;}
	}
	
	public Player OpponentPlayer{
		get{ return opponentPlayer;}
		set{ opponentPlayer = value; }
	}
	
	public List<Player> Players{
		get{return players;}
	}
	
	public int OpponentID{
		get{
			return opponentID;
		}
		set{
			opponentID = value;
		}
	}

	private void Awake(){

		// Stored as 1 for on and anything else for off; off by default.
		bigHeads = PlayerPrefs.GetInt("BigHeads",0)==1;
	}
	
	void OnEnable(){
				
		players = new List<Player>();
		Reset();
	}
	
	public override void OnLevelWasLoaded(){
		base.OnLevelWasLoaded();
		
		Reset();
	}
	
	
	void Reset(){
		ClearPlayers();
		if(players.Count >= 1) mainPlayer = players[0];
	}
	
	public void ClearPlayers(){
		foreach(Player player in players){
			// The Unity null check skips players whose objects were already destroyed.
			if(player) Destroy(player.gameObject);
		}
		players.Clear();		
	}
	
	public void NewGame(){
		
		foreach(Player player in players){
			if ( player != null )
				Destroy(player.gameObject);
		}
		players.Clear();

		// Uses the game type currently set on GameManager.
		SetupPlayers( SingletonScript<GameManager>.i.GameType );
	}
	
	void SetupPlayers( GameType gameType ){
		// True in single-player games and on the server.
		var isHost = !SingletonScript<MultiplayerGameManager>.i.multiplayerGame || SingletonScript<MultiplayerManager>.i.isServer;
		
		if ( opponentID == -1 ){
			RandomizeOpponent();
		}
		
		mainPlayer = SingletonScript<CharacterManager>.i.InstantiatePlayer();
		mainPlayer.GetComponentInChildren<MultipartCharacter>().Setup(
			SingletonScript<CharacterManager>.i.SelectedProfileID,
		                                                      SingletonScript<CharacterManager>.i.SelectedBodyID,
		                                                      SingletonScript<CharacterManager>.i.SelectedJerseyID,
		                                                      SingletonScript<CharacterManager>.i.SelectedShortsID,
		                                                      SingletonScript<CharacterManager>.i.SelectedShoesID);
		mainPlayer.computerControlled = false; // if it's an online game, both players are not computer controlled
		// The host's local player is team and player 0 and the client's is 1; the opponent below
		// takes the other number, so each Player carries the same numbers on both devices.
		mainPlayer.TeamNum = isHost ? 0 : 1;
		mainPlayer.PlayerNum = isHost ? 0 : 1;
		mainPlayer.CourtSide = 1;
		mainPlayer.playerAnimator.animator.SetBool("Title Idle",false);
		players.Add(mainPlayer);
		
		if(SingletonScript<GameManager>.i.MultiplayerGame)
		{
			opponentPlayer = SingletonScript<CharacterManager>.i.InstantiatePlayer();
			opponentPlayer.computerControlled = false;
			opponentPlayer.TeamNum = isHost ? 1 : 0;
			opponentPlayer.PlayerNum = isHost ? 1 : 0;
			opponentPlayer.playerAnimator.animator.SetBool("Title Idle",false);
			players.Add(opponentPlayer);
		}
		
		if(SingletonScript<GameManager>.i.GameType == GameType.Defender)
		{
			// The guard comes from CharacterManager's defenderPrefab and gets no team or player
			// number here.
			Player securityGuard = Script.Instantiate<Player>(SingletonScript<CharacterManager>.i.defenderPrefab);
			players.Add(securityGuard);
		}
	}
	
	/// <summary>
	/// Spawns a computer-controlled player at position with PlayerNum 3, pairing it as the main
	/// player's teammate when the team numbers match. The bot is not added to players here.
	/// </summary>
	public Player AddBot(Vector3 position, int teamNum, int charID)
	{
		Player character = SingletonScript<CharacterManager>.i.InstantiatePlayer();
		character.transform.position = position;
		character.TeamNum = teamNum;
		character.PlayerNum = 3;
		character.computerControlled = true;
		
		if(mainPlayer != null && teamNum == mainPlayer.TeamNum)
		{
			mainPlayer.Teammate = character;
			character.Teammate = MainPlayer;
		}
		
		return character;
	}
	
	public void RemoveBot(Player player)
	{
		// Only drops the bot from players; its object stays in the scene.
		players.Remove(player);
	}
	
	void Update()
	{
		if(Input.GetKeyDown(KeyCode.B)) SetBigHeads(!SingletonScript<PlayerManager>.i.bigHeads);
	}
	
	public Player PlayerForNum(int num)
	{
		foreach(var player in players)
		{
			// First match, or null when no player has that number.
			if(player.PlayerNum == num) return player;
		}
		return null;
	}
	
	public Player Teammate(Player player)
	{
		foreach(var other in players)
		{
			// First other player on the same team, or null; the reference check keeps a player
			// from being its own teammate.
			if(player.TeamNum == other.TeamNum && other != player)
				return other;
		}
		
		return null;
	}
	
	public static string TeammateNameFor(string playerName){
		string otherName = playerName;					
		// Replaces every occurrence of the last character with the next character code. Example:
		// "Bob1" gives "Bob2", but "1a1" gives "2a2", and '9' becomes ':'. An empty name throws
		// because index -1 is read.
		otherName = otherName.Replace(otherName[otherName.Length-1] , (char)(otherName[otherName.Length-1] + 1));
		
		return otherName;
	}
	
	public List<Player> PlayersForTeamNum(int num)
	{
		var playersForTeam = new List<Player>();
		foreach(var player in players)
		{
			if(player.TeamNum == num) playersForTeam.Add(player);
		}
		return playersForTeam;
	}
	
	public Player MainPlayerForOtherTeam()
	{
		foreach(var player in players)
		{
			// Returns null with a log when there is no main player or every player shares its
			// team.
			if(mainPlayer != null && player.TeamNum != mainPlayer.TeamNum) return player;
		}
		Debug.Log("Couldn't find main player for other team!") ;
		return null;
	}
	
	public void SetBigHeads(bool value){
		bigHeads = value;
		if(changeBigHeadsEvent != null) changeBigHeadsEvent(value);		
		if(bigHeads) {
			SingletonScript<AudioManager>.i.PlayClip(enlargeHeadClip, 1f, 1f);
		} else {
			SingletonScript<AudioManager>.i.PlayClip(shrinkHeadClip, 1f, 1f);
		}
		
		PlayerPrefs.SetInt("BigHeads", bigHeads ? 1 : 0);
	}
	
	public bool TeamHasBall()
	{
		var p = PlayerManager.i.MainPlayer;
		// Assumes MainPlayer is set; true when it or its teammate holds a ball.
		return p.HoldingBall != null || (p.Teammate != null && p.Teammate.HoldingBall != null);
	}
	
	public void IgnoreBallCollisions(Player p, bool ignore)
	{
		if(p == null) return;
		
		//don't ignore collisions if they aren't enabled
		if(p.characterController.enabled == false) return;
		
		// Only active balls with enabled colliders are changed.
		var balls = BallManager.i.Balls;		
		
		foreach(var b in balls)
		{
			if(b.gameObject.activeSelf == false) continue;
			if(b.SphereCollider.enabled == false) continue;
			
			Physics.IgnoreCollision(p.characterController, b.SphereCollider, ignore);
		}
	}
	
	//ignore the balls only hitting certain players
	public void IgnoreBallCollisions(Ball ball, bool ignore)
	{		
		if(ball == null) return;
		
		foreach(var p in players)
		{
			// The ball's state is checked inside the loop, so an inactive ball changes nothing.
			if(ball.gameObject.activeSelf == false) continue;
			if(p.characterController.enabled == false) continue;
			if(ball.SphereCollider.enabled == true)
				Physics.IgnoreCollision(p.characterController, ball.SphereCollider, ignore);
		}
	}
	
	public void IgnoreBallCollisions(Ball ball, bool ignore, Player exception)
	{		
		if(ball == null) return;
		
		foreach(var p in players)
		{
			if(ball.gameObject.activeSelf == false) continue;
			// Collisions between the ball and exception are left as they are; unlike the
			// two-argument overload, this one does not check that the ball's collider is enabled.
			if(p == exception) continue;
			if(p.characterController.enabled == false) continue;
			
			Physics.IgnoreCollision(p.characterController, ball.SphereCollider, ignore);
		}
	}
	
	public void RandomizeOpponent(){
	}
	
	public Player ShootingBall()
	{
		foreach(var player in players)
		{
			if(player.gameObject.activeSelf == false) continue;
			// First active player currently shooting, or null.
			if(player.IsShootingBall()) return player;
		}
		return null;
	}

}
