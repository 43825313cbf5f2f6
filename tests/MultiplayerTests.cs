/*
 * Plays an online 1v1 through MultiplayerManager, MultiplayerPlayScreen and
 * MultiplayerGameManager, with the test taking the other device's side. Online.Title builds the
 * title, and Online.Join joins a room with the seed given as the opponent's. Online.Match goes
 * straight to a running match as server or client. Online.Receive delivers a packet of a type with
 * its fields. Online.Sent returns the packets we sent of a type, read field by field with
 * Online.Read in the order they were written. Tests that hook GameManager.endGameEvent unhook it
 * before their final asserts.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// An online 1v1 match over the Play Games stand-in; the test plays the other device with packets written as its senders write them.
public class MultiplayerTests : GameTest {
	// How the game ended, as GameManager's end-of-game event tells it.
	EndGameType? ended;
	/// <summary>
	/// The level argument is ignored; only the end type is kept.
	/// </summary>
	void Ended(EndGameType endType, int level) { ended = endType; }

	[Fact]
	public void PlayOnAnUnlockedCourtLooksForAMatchAndTheScreenWaitsForAnOpponent() {
		Online.Title();
		Press("Arcade Screen/3 Multiplayer");
		Assert.True(MultiplayerStartScreen.i.playLevelButton.AcceptsInput);
		Press("Multiplayer Start Screen/Play");

		MultiplayerPlayScreen play = MultiplayerPlayScreen.i;
		Assert.False(MultiplayerStartScreen.i.Visible);
		Assert.True(play.Visible);
		Assert.True(play.lookingForOpponentRenderer.enabled);
		Assert.False(play.opponentStatusRenderer.enabled);
		Assert.False(play.readyButton.Visible);
		// Pressing Play leaves the manager connected while the screen waits for an opponent, so no
		// ready button shows yet.
		Assert.True(MultiplayerManager.i.connected);
	}

	[Fact]
	public void AJoinedRoomSendsOurInfoUntilAckedThenTheLargerSeedServesAndTheScreenDressesTheOpponentAndShowsReady() {
		TitleManager title = Online.Title();
		float seed = Online.Join(-1f);

		// Our info is resent until acked, five or six copies in all. Each copy carries our seed,
		// an empty name and the same six ints.
		ByteStream[] infos = Online.Sent(PacketType.OPPONENT_INFO);
		Assert.InRange(infos.Length, 5, 6);
		foreach (ByteStream info in infos) {
			Assert.Equal(seed, Online.Read<float>(info));
			Assert.Equal("", Online.Read<string>(info));
			Assert.Equal(new[] { 1000, 1100, 1500, 1200, 1300, 1400 }, Enumerable.Range(0, 6).Select(_ => Online.Read<int>(info)));
		}
		// The single ack we send echoes the same empty name and six ints.
		ByteStream ack = Online.Sent(PacketType.OPPONENT_INFO_ACK).Single();
		Assert.Equal("", Online.Read<string>(ack));
		Assert.Equal(new[] { 1000, 1100, 1500, 1200, 1300, 1400 }, Enumerable.Range(0, 6).Select(_ => Online.Read<int>(ack)));
		// The opponent's seed of -1 is below ours, so we serve, and the opponent's name comes from
		// their info.
		Assert.True(MultiplayerManager.i.isServer);
		Assert.Equal("Rival", MultiplayerManager.i.opponentName);

		MultiplayerPlayScreen play = MultiplayerPlayScreen.i;
		Assert.True(play.readyButton.Visible);
		Assert.False(play.lookingForOpponentRenderer.enabled);
		Assert.True(play.opponentStatusRenderer.enabled);
		// The title's opponent player is placed at our player's Opponent Transform and dressed
		// apart from us: its hoodie model is on and ours is off.
		Player rival = title.TitleOpponentPlayer;
		Assert.Same(rival, PlayerManager.i.OpponentPlayer);
		Assert.Equal(title.TitlePlayer.transform.Find("Multiplayer Views/Opponent Transform").position, rival.transform.position);
		Assert.True(rival.transform.Find("Model/hoodie strong").gameObject.activeSelf);
		Assert.False(title.TitlePlayer.transform.Find("Model/hoodie strong").gameObject.activeSelf);

		Engine.Run(1f);
		// No more info is sent in the next second, so the ack stopped the resends. The server's
		// clock sync waits for the client's CLOCK_SYNC packet.
		Assert.Equal(infos.Length, Online.Sent(PacketType.OPPONENT_INFO).Length);
		Assert.False(NetworkTime.clockSyncIsComplete);
		Online.Receive(PacketType.CLOCK_SYNC);
		Assert.True(NetworkTime.clockSyncIsComplete);

		// The opponent is ready, but we go back and look again: the next opponent shows as waiting.
		Online.Receive(PacketType.OPPONENT_READY);
		Assert.Same(play.readyTex, play.opponentStatusRenderer.material.mainTexture);
		// Going back and joining again resets the opponent's status to waiting.
		Press(play, "BackPressed");
		Online.Join(-1f);
		Assert.Same(play.waitingTex, play.opponentStatusRenderer.material.mainTexture);
	}

	// The server's clock is 5 s ahead; it answers request i after delays[i % count] frames. With one delay every ping is the same
	// (the title waits 3 s first, so the requests fall after 8 s, where the loop's float clock gives every frame one length).
	[Theory]
	[InlineData(new[] { 0, 1, 2 })]
	[InlineData(new[] { 1 })]
	public void TheClientSyncsItsClockOverTimeRequestsAndReadyOnBothSidesHandsTheTitleToTheMultiplayerGame(int[] delays) {
		TitleManager title = Online.Title();
		Engine.Run(3f);
		// An opponent seed of 1 makes us the client, which runs the time requests.
		Online.Join(1f);
		Assert.False(MultiplayerManager.i.isServer);

		// Each of the nine requests is numbered i in order. It is answered after its frame delay
		// with the server time, the current time plus 5 s.
		for (int i = 0; i < 9; i++) {
			Assert.True(RunUntil(() => Online.Sent(PacketType.TIME_REQUEST).Length == i + 1, 1f));
			Assert.Equal(i, Online.Read<int>(Online.Sent(PacketType.TIME_REQUEST)[i]));
			for (int f = 0; f < delays[i % delays.Length]; f++) Engine.Frame();
			Online.Receive(PacketType.TIME_REQUEST, i, Time.realtimeSinceStartup + 5f);
		}
		// After the ninth answer the client sends one CLOCK_SYNC, and NetworkTime matches the
		// server clock to three decimals.
		Assert.True(RunUntil(() => NetworkTime.clockSyncIsComplete, 1f));
		Assert.Single(Online.Sent(PacketType.CLOCK_SYNC));
		Assert.Equal(Time.realtimeSinceStartup + 5f, NetworkTime.Time(), 3);

		MultiplayerPlayScreen play = MultiplayerPlayScreen.i;
		Press("Multiplayer Play Screen/Ready");
		Assert.False(play.readyButton.Visible);
		// READY goes out once and hides the button. The title stays up for a second until the
		// opponent's READY arrives, which we ack once.
		Assert.Single(Online.Sent(PacketType.OPPONENT_READY));
		Engine.Run(1f);
		Assert.True(title.gameObject.activeSelf);
		Online.Receive(PacketType.OPPONENT_READY);
		Assert.Single(Online.Sent(PacketType.OPPONENT_READY_ACK));
		Assert.Same(play.readyTex, play.opponentStatusRenderer.material.mainTexture);
		// Within 2 s the title closes, ArcadeMultiplayer is saved as GameType and GameManager runs
		// that mode.
		Assert.True(RunUntil(() => !title.gameObject.activeSelf, 2f));
		Assert.False(play.Visible);
		Assert.Equal((int)GameType.ArcadeMultiplayer, PlayerPrefs.GetInt("GameType"));
		Assert.True(GameManager.i.gameObject.activeSelf);
		Assert.Equal(GameType.ArcadeMultiplayer, GameManager.i.GameType);
	}

	[Fact]
	public void TheServerSetsTheStartTimeThenTurnsOf20SecondsAlternateUntilTheMatchIsOver() {
		GameManager.endGameEvent += Ended;
		Online.Match(true);
		// As server we send one MATCH_START_TIME, and its value is the start time the manager
		// keeps.
		float start = Online.Read<float>(Online.Sent(PacketType.MATCH_START_TIME).Single());
		Assert.Equal(start, MultiplayerManager.i.matchStartTime);
		Assert.True(MultiplayerManager.i.MatchActive);

		Player us = PlayerManager.i.MainPlayer, rival = PlayerManager.i.OpponentPlayer;
		// We take the first turn and the rival the second, and the power bar shows only on ours.
		// Each turn's clock lasts 20 s (±0.1). After two turns the game ends as MultiplayerOver.
		foreach (Player turn in new[] { us, rival }) {
			Assert.Same(turn, MultiplayerGameManager.i.ActivePlayer());
			Assert.Equal(turn == us, PowerUI.i.Visible);
			float began = Time.time;
			Assert.True(RunUntil(() => CourtManager.i.GameClock <= 0f, 21f));
			Assert.InRange(Time.time - began, 19.9f, 20.1f);
			Assert.True(RunUntil(() => ended != null || CourtManager.i.GameClock > 0f, 5f));
		}
		GameManager.endGameEvent -= Ended;
		Assert.Equal(EndGameType.MultiplayerOver, ended);
	}

	[Fact]
	public void OpponentPacketsMoveGiveShootAndScoreThenEndTheGameAsOpponentQuit() {
		GameManager.endGameEvent += Ended;
		Online.Match(false);
		Assert.Single(Online.Sent(PacketType.MATCH_START_TIME));
		Player rival = PlayerManager.i.OpponentPlayer;
		Assert.Same(rival, MultiplayerGameManager.i.ActivePlayer());
		// As client the rival goes first and carries player number 0, the number its packets use.
		Assert.Equal(0, rival.PlayerNum);

		Vector3 spot = new Vector3(20f, 0.04f, 3f);
		// POSITION_PLAYER carries a player number, a position and a rotation; only x and z of the
		// resulting position are compared.
		Online.Receive(PacketType.POSITION_PLAYER, 0, spot, Quaternion.identity);
		Assert.Equal(spot.NoY(), rival.transform.position.NoY());
		// GET_BALL carries a player number, a ball id and a power target. It hands the rival ball
		// 1501 and sets our power bar's target to 0.7.
		Online.Receive(PacketType.GET_BALL, 0, 1501, 0.7f);
		Ball ball = rival.HoldingBall;
		Assert.Equal(1501, ball.id);
		Assert.Equal(0.7f, PowerUI.i.TargetPos);
		// SHOOT replays the throw from a zero vector and the 0.7 target; the ball passes within
		// 0.5 of BasketTarget.
		Online.Receive(PacketType.SHOOT, 0, Vector3.zero, 0.7f);
		Assert.True(RunUntil(() => ball.IsShooting(), 1f));
		float closest = float.MaxValue;
		while (ball.IsShooting()) { Engine.Frame(); closest = Mathf.Min(closest, Vector3.Distance(ball.transform.position, BasketTarget)); }
		Assert.True(closest < 0.5f);
		// Points come only from SCORE packets: the throw itself scores nothing until SCORE brings
		// 300.
		Assert.Equal(0, CourtManager.i.OpponentScore());
		Online.Receive(PacketType.SCORE, 0, 300, 1);
		Assert.Equal(300, CourtManager.i.OpponentScore());
		Assert.Equal(0, CourtManager.i.OurScore());
		// textMesh2 shows the opponent's score and textMesh1 ours.
		Assert.True(RunUntil(() => MultiplayerScoreUI.i.textMesh2.Text == "300", 3f));
		Assert.Equal("0", MultiplayerScoreUI.i.textMesh1.Text);

		// Our turn: our score counts up with its sound while the opponent's stands.
		Assert.True(RunUntil(() => MultiplayerGameManager.i.ActivePlayer() == PlayerManager.i.MainPlayer, 21f));
		Shoot(0f);
		Assert.True(MultiplayerScoreUI.i.CountingPoints);
		Assert.True(MultiplayerScoreUI.i.GetComponent<AudioSource>().isPlaying);
		// A GAME_END of Quit from the other side ends our game as OpponentQuit and stops the
		// match.
		Online.Receive(PacketType.GAME_END, (int)EndGameType.Quit);
		Assert.True(RunUntil(() => ended != null, 3f));
		GameManager.endGameEvent -= Ended;
		Assert.Equal(EndGameType.OpponentQuit, ended);
		Assert.False(MultiplayerManager.i.MatchActive);
	}

	[Fact]
	public void AnOpponentLeavingMidMatchEndsTheGameAndLaterPacketsAreDropped() {
		GameManager.endGameEvent += Ended;
		DisconnectReason? reason = null;
		System.Action<DisconnectReason> left = r => reason = r;
		MultiplayerManager.opponentDisconnectedEvent += left;
		Online.Match(true);
		// Our make is worth 150 and starts counting up on the score display.
		Shoot(0f);

		// The opponent leaves while our score still counts up: the game ends on it in full.
		Online.Receive(PacketType.DISCONNECT);
		MultiplayerManager.opponentDisconnectedEvent -= left;
		Assert.Equal(DisconnectReason.OpponentLeft, reason);
		Assert.False(MultiplayerManager.i.connected);
		// The SCORE after DISCONNECT is dropped, so the opponent stays at 0. Our 150 still
		// finishes counting, and the game ends as Quit.
		Online.Receive(PacketType.SCORE, 1, 300, 1);
		Assert.Equal(0, CourtManager.i.OpponentScore());
		Assert.True(RunUntil(() => ended != null, 3f));
		GameManager.endGameEvent -= Ended;
		Assert.Equal(EndGameType.Quit, ended);
		Assert.Equal("150", MultiplayerScoreUI.i.textMesh1.Text);
	}

	// Our scores offer power-ups from the arcade table: one, then a pair (seeded so that the one-in-three draw offers two).
	[Fact]
	public void OurScoresOfferAPowerupFromTheArcadeTableThenAPairOfThem() {
		Online.Match(true);
		// The arcade table holds one entry at 100, so every offer is Multiplier4X.
		PowerupManager.i.arcadePowerups = new[] { new PowerUp(PowerUpType.Multiplier4X, 100) }.ToList();
		PowerupUI offer = PowerupUI.i;
		Shoot(0f);
		Assert.True(RunUntil(() => offer.mainTransform.GetComponent<Renderer>().enabled, 2f));
		// The seed is set right before the second shot, so only that offer's draw is fixed.
		Random.seed = 5;
		Shoot(0f);
		Assert.True(RunUntil(() => offer.leftCloseTransform.GetComponent<Renderer>().enabled, 2f));
		Assert.Equal(new[] { PowerUpType.Multiplier4X, PowerUpType.Multiplier4X }, offer.CurrentPowerups);
	}

	[Fact]
	public void OurPlacingGivingShootingScoringAndMissingAreSent() {
		Online.Match(true);
		Player us = PlayerManager.i.MainPlayer;
		// At the start the server sends one POSITION_PLAYER with player 0 and our position, and
		// one GET_BALL with player 0, our ball's id and the power bar's target.
		ByteStream move = Online.Sent(PacketType.POSITION_PLAYER).Single();
		Assert.Equal(0, Online.Read<int>(move));
		Assert.Equal(us.transform.position, Online.Read<Vector3>(move));
		ByteStream give = Online.Sent(PacketType.GET_BALL).Single();
		Assert.Equal(0, Online.Read<int>(give));
		Assert.Equal(us.HoldingBall.id, Online.Read<int>(give));
		float target = Online.Read<float>(give);
		Assert.Equal(PowerUI.i.TargetPos, target);

		Shoot(0f);
		// SHOOT repeats player 0, a zero vector and the GET_BALL target.
		ByteStream shot = Online.Sent(PacketType.SHOOT).Single();
		Assert.Equal(0, Online.Read<int>(shot));
		Assert.Equal(Vector3.zero, Online.Read<Vector3>(shot));
		Assert.Equal(target, Online.Read<float>(shot));
		// SCORE is player 0, points and a flag: 0, 150, 1 for the make, against 0, 0, 0 for the
		// miss.
		ByteStream score = Online.Sent(PacketType.SCORE).Single();
		Assert.Equal(new[] { 0, 150, 1 }, new[] { Online.Read<int>(score), Online.Read<int>(score), Online.Read<int>(score) });
		Assert.Equal(150, CourtManager.i.OurScore());

		// The next ball is announced by a second GET_BALL before the missed shot is taken.
		Assert.True(RunUntil(() => Online.Sent(PacketType.GET_BALL).Length == 2, 5f));
		Shoot(300f);
		Assert.Equal(2, Online.Sent(PacketType.SHOOT).Length);
		ByteStream miss = Online.Sent(PacketType.SCORE).Last();
		Assert.Equal(new[] { 0, 0, 0 }, new[] { Online.Read<int>(miss), Online.Read<int>(miss), Online.Read<int>(miss) });
	}
}
