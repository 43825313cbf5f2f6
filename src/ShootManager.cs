/*
 * Turns player input into shots. SwipeInputHelper, started and stopped by name, watches each
 * press: an upward swipe starts the shot animation and fills the power meter, and on release or
 * timeout ShootBall turns the swipe's sideways drift and the meter's over- or undershoot into an
 * offset for the shot. In Defender games a sideways swipe fakes a move instead. ShootBall also
 * sends the offset to the other peer in multiplayer games, and DesktopInput is a Space-key path to
 * the same call.
 */
using UnityEngine;
using System.Collections;
using System;

public class ShootManager : SingletonScript<ShootManager>
{
	public static event Action shootInputStartEvent;
	
	/// <summary>
	/// Offset from the last ShootBall call, recomputed on each shot.
	/// </summary>
	Vector3 shootOffset;	
	
	/// <summary>
	/// Set in the inspector; scales sideways error by horizontal distance to the basket.
	/// </summary>
	public AnimationCurve basketDistanceDifficulty;
	/// <summary>
	/// Scales power error by distance: 4.8 at 20 units, 6.5 at 80, interpolated between.
	/// </summary>
	AnimationCurve shotDifficultyCurve = new AnimationCurve(new Keyframe(20, 4.8f), new Keyframe(80, 6.5f));
	
	// Update is called once per frame
	void Update()
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		{
		}
	}
	
	IEnumerator DesktopInput()
	{
		float currentVal = 0;
		while(Input.GetKey(KeyCode.Space))
		{
			// The meter grows by the seconds Space is held.
			currentVal += Time.deltaTime;
			SingletonScript<PowerUI>.i.SetSize(currentVal, 0);
			yield return null;
		}
		
		SingletonScript<PowerUI>.i.SetSize(currentVal, 0);
		
		SingletonScript<PlayerManager>.i.MainPlayer.StandShoot(Vector3.zero);
		yield return new WaitForSeconds(0.2f);
		// Equal x in start and end gives no sideways error, so only the meter shapes the offset.
		SingletonScript<ShootManager>.i.ShootBall(Vector3.zero, Vector3.up*5, 0.1f);
	}
	
	public void StartSwipeInput()
	{
		// Started by name so StopSwipeInput can stop it by name.
		StartCoroutine("SwipeInputHelper");
		SingletonScript<MouseFollower>.i.Show();
	}
	
	public void StopSwipeInput()
	{
		StopCoroutine("SwipeInputHelper");
		SingletonScript<MouseFollower>.i.Hide();
	}
	
	IEnumerator SwipeInputHelper()
	{
		// cache a ref to our Camera.  It has a UICamera tag so all UI walk-throughable elements will be ignored on our raycast
		Camera raycastCamera = GameObject.FindWithTag( "UICamera" ).GetComponent<Camera>();		
		
		// these magic numbers greatly affect gameplay and have to be felt out
		float swipeMultiplier = 1.9f;
		Rangef maxSwipeTimeRange = new Rangef(0.2f, 0.38f);
		
		while(PlayerManager.i.MainPlayer == null) yield return null;
		
		Player mainPlayer = SingletonScript<PlayerManager>.i.MainPlayer;		
		bool usesWind = SingletonScript<GameManager>.i.UsesWind();
		bool usesSideSwipes = SingletonScript<GameManager>.i.GameType == GameType.Defender;
		SingletonScript<MouseFollower>.i.SetTrailColorBlend(0);
		yield return null;
		
		while(true){
			while(Inputx.InputDown() == false) yield return null;

			// Presses that start on a UI button, or when the player or mode disallows shooting,
			// make no shot.
			if(UIButton.StartedOnButton(raycastCamera) == false && mainPlayer.CanShoot() && CanShoot() ){
				
				//need to store this in a Vector3 for desktop, Vector2 for mobile for PositionAtScreenPercent()
				Vector2 startPosition = Inputx.InputPosition();
				Vector2 endPosition = startPosition;
				
				//the player hit space or held down & released their mouse
				bool done = false;
				float timer = 0;
				
				bool hasStartedShoot = false;
				bool sideSwiped = false;
				
				float lastSize = 0f;
				// 1 at full accuracy, up to 1.5 at zero, widening both the trail tint and the shot
				// error.
				float ballAccuracy = 1 + (1f-mainPlayer.HoldingBall.accuracy) * 0.5f;
				
				float maxSwipeTime = maxSwipeTimeRange.Lerp(SingletonScript<PowerUI>.i.TargetPos);
				// The swipe ends on release or once timer reaches maxSwipeTime.
				while(Inputx.InputDown() && done == false && timer < maxSwipeTime){
					endPosition = Inputx.InputPosition();
					
					// After 0.02 seconds, an upward drag over 5% of the screen height starts the
					// shot animation once and raises shootInputStartEvent.
					if(!hasStartedShoot && timer > 0.02f && endPosition.y - startPosition.y > Screen.height*0.05f) {
						mainPlayer.StandShoot(Vector3.zero);
						if(shootInputStartEvent != null) shootInputStartEvent();
						hasStartedShoot = true;
					} else if(usesSideSwipes && !hasStartedShoot && timer > 0.02f && Mathf.Abs(endPosition.x - startPosition.x) > Screen.width*0.05f) {
						hasStartedShoot = true;
						SidewaysSwipe(startPosition, endPosition, timer);
						sideSwiped = true;
						break;
					}
					
					var touchPos = Inputx.InputPosition();
					timer += Time.deltaTime;
					if(endPosition.y - startPosition.y > 0){
						float swipeSize = (endPosition.y - startPosition.y) / Screen.height;
						// The meter only grows, so dragging back down does not reduce power.
						if(swipeSize > lastSize){
							SingletonScript<PowerUI>.i.SetSize(swipeSize * swipeMultiplier, (endPosition.x - startPosition.x) / Screen.width);
							
							if(!usesWind)
							{
								float widthOffset = (endPosition.x - startPosition.x) / Screen.width * 0.4f * ballAccuracy;
								
								// Example: a drag 10% of the width to the right at full accuracy
								// gives widthOffset 0.04 and a half blend; 0.08 or more gives the
								// full blend.
								SingletonScript<MouseFollower>.i.SetTrailColorBlend(Mathf.Lerp(0, 1, Mathf.InverseLerp(0.0f, 0.08f, Mathf.Abs(widthOffset))));
							}
							
							lastSize = swipeSize;
						}
					}
					yield return null;
				}
				
				// Same thresholds as the start check, so a short or downward swipe shoots nothing.
				if(!sideSwiped && timer > 0.02f && endPosition.y - startPosition.y > Screen.height*0.05f){					
					ShootBall(startPosition, endPosition, timer);					
				}
			}
			
			while(Inputx.InputDown()) yield return null;
		}
	}
	
	void SidewaysSwipe(Vector3 startPos, Vector3 endPos, float timer)
	{
		int dir = -1;
		if(endPos.x > startPos.x){
			dir = Mathfx.Repeat(dir + 1, SingletonScript<ShootingSpotManager>.i.SpotCount(SingletonScript<GameManager>.i.ShootingSpotsName));							
		} else {
			dir = Mathfx.Repeat(dir - 1, SingletonScript<ShootingSpotManager>.i.SpotCount(SingletonScript<GameManager>.i.ShootingSpotsName));
		}
		// Camera smoothing is set to 8; percent is the signed drag as a fraction of screen width,
		// negative for left.
		SingletonScript<GameCamera>.i.smoothing = 8f;
		float percent = (endPos.x-startPos.x) / Screen.width;
		SingletonScript<PlayerManager>.i.MainPlayer.FakeSideways(percent);
	}
	
	public void ShootBall(Vector3 startPos, Vector3 endPos, float timer)
	{
		//shoot the ball!			
		Player player = SingletonScript<PlayerManager>.i.MainPlayer;
		
		// In multiplayer games the shot belongs to the active player rather than the local main
		// player.
		if(SingletonScript<GameManager>.i.MultiplayerGame) player = SingletonScript<MultiplayerGameManager>.i.ActivePlayer();
		
		float ballAccuracy = 1 + (1f-player.HoldingBall.accuracy) * 0.5f;
	
		// takes into account inaccuracy (more aggressive)
		Vector3 directionToBasket = (player.TargetBasket.transform.position - player.transform.position).normalized;
		// In Unity's left-handed axes this cross product points to the player's left, so the
		// negation below turns a positive widthMultiplier into a rightward offset.
		Vector3 directionToRight = Vector3.Cross(directionToBasket, Vector3.up);
		
		float dist = Vector3.Distance(player.transform.position.NoY(), player.TargetBasket.transform.position.NoY());
		// Sideways error: drag as a fraction of width, times the distance curve, 0.66 and
		// accuracy.
		float widthMultiplier = (endPos.x-startPos.x) /
								Screen.width *
								basketDistanceDifficulty.Evaluate(dist) *
								0.66f *
								ballAccuracy;
		
		// Positive when the meter overshoots its target, pushing the shot long; negative falls
		// short.
		float lengthMultiplier = (SingletonScript<PowerUI>.i.CurrentSize - SingletonScript<PowerUI>.i.TargetPos) *
									shotDifficultyCurve.Evaluate(dist) *
									ballAccuracy;
		
		// The shooting tutorial screen removes power error and the dunk screen halves it; easy
		// arcade games remove it too.
		if(!SingletonScript<Tutorial>.i.HasCompleted && SingletonScript<Tutorial>.i.TutorialScreen == TutorialScreen.Shooting) lengthMultiplier = 0;
		if(!SingletonScript<Tutorial>.i.HasCompleted && SingletonScript<Tutorial>.i.TutorialScreen == TutorialScreen.PowerUpsDunk) lengthMultiplier *= 0.5f;
	
		if(SingletonScript<GameManager>.i.ArcadeGame && SingletonScript<GameManager>.i.GameDifficulty == GameDifficulty.Easy) lengthMultiplier = 0;
		
		// Random factors make the same swipe land slightly differently each time.
		shootOffset = -directionToRight * widthMultiplier * UnityEngine.Random.Range(1.65f, 1.9f);
		shootOffset += directionToBasket * lengthMultiplier * UnityEngine.Random.Range(1, 1.1f);

		player.ShootRelease(shootOffset);
		
		//send offset over network
		if(SingletonScript<MultiplayerGameManager>.i.multiplayerGame){
			ByteStream bStream = new ByteStream();
			// Fields go out as packet type, player number, offset and meter size, in that order.
			bStream.Serialize((int)PacketType.SHOOT);
			bStream.Serialize(player.PlayerNum);
			bStream.Serialize(shootOffset);
			bStream.Serialize(SingletonScript<PowerUI>.i.CurrentSize);
			MultiplayerManager.SendPacket(bStream.Bytes, true);
		}
	}
	
	bool CanShoot()
	{		
		//challenge games require the clock to be running
		if(SingletonScript<GameManager>.i.ChallengeGame)
		{
			// In clocked challenge modes no shot starts with under 0.1 left on the game clock.
			if(SingletonScript<LevelManager>.i.ModeUsesClock() && SingletonScript<CourtManager>.i.GameClock < 0.1f) return false;
		}
		
		return true;
	}
}
