using System.Linq;
using UnityEngine;
using Xunit;

// Defender mode and the replay, on the arcade round's scene; and what the computer's players use: their places on the court,
// their steering and their taunt.
public class DefenderTests : GameTest {
	// The title's Defender button (on the game types menu) opens the store on its way to the game; the store's Play hands a
	// Defender game to the game manager. The round itself is the arcade scene's, below.
	[Fact]
	public void PlayDefenderOpensTheStoreWhosePlayLaunchesADefenderGame() {
		PlayerPrefsx.SetInt("CompletedTutorial", 1);
		TitleManager title = Title.Scene();
		Button(GameObject.Find("Arcade Games Menu").transform, "Defender", GameObject.Find("Title UI"), "PlayDefenderPressed");
		Assert.True(RunUntil(() => SingletonScript<ArcadeScreen>.i.settingsButton.Visible, 2f));

		Press("Arcade Games Menu/Defender");
		Engine.Run(0.2f);
		Assert.True(StoreScreen.i.Visible);
		Assert.Equal("PLAY", StoreScreen.i.continueButtonText.Text);
		Assert.False(SingletonScript<ArcadeScreen>.i.settingsButton.Visible);
		Press("Store Screen/Continue");
		Assert.True(RunUntil(() => !title.gameObject.activeSelf, 2f));
		Assert.Equal((int)GameType.Defender, PlayerPrefs.GetInt("GameType"));
		Assert.Equal(GameType.Defender, GameManager.i.GameType);
	}

	// A defender game started as the title's LoadGameLevel starts it.
	static void StartDefenderGame() {
		BuildRound();
		PlayerPrefs.SetInt("GameType", (int)GameType.Defender);
		GameManager.i.Launch();
		Assert.True(RunUntil(() => CourtManager.i.GameOn, 15f));
	}

	static bool Playing(Player p, string state) {
		return p.playerAnimator.animator.GetCurrentAnimatorStateInfo(0).nameHash == Animator.StringToHash("Base Layer." + state);
	}

	// Where the guard stands: 4.5 from the shooter toward the basket's target, on the floor.
	static Vector3 GuardSpot(Player shooter) {
		Vector3 at = shooter.transform.position + (BasketTarget - shooter.transform.position).normalized * 4.5f;
		return new Vector3(at.x, 0f, at.z);
	}

	[Fact]
	public void TheDefenderGuardsTheShooterFollowsAFeintAndBlocksTheShot() {
		StartDefenderGame();
		Player player = PlayerManager.i.MainPlayer;
		Defender defender = Object.FindObjectOfType<Defender>();
		Assert.Equal(new[] { player, defender.player }, PlayerManager.i.Players);
		Assert.Equal(0f, Vector3.Distance(GuardSpot(player), defender.transform.position), 1);
		Assert.True(Playing(defender.player, "Defender Blend Tree"));

		Swipe(300f, 0f);
		Engine.Run(0.1f);
		Assert.True(player.playerAnimator.animator.GetFloat("Defender Dir 0") > 0.5f);
		Assert.True(defender.player.playerAnimator.animator.GetFloat("Defender Dir") > 0.5f);
		Assert.Equal(20f, player.transform.position.x);
		Engine.Run(1f);
		// The feint leans back to about the middle, and the guard's stance settles on the shooter's.
		Assert.InRange(player.playerAnimator.animator.GetFloat("Defender Dir 0"), 0.5f, 0.55f);
		Assert.Equal(player.playerAnimator.animator.GetFloat("Defender Dir 0"), defender.player.playerAnimator.animator.GetFloat("Defender Dir"), 3);
		Assert.True(Playing(player, "Idle_HoldBallTwoHands"));

		Shoot(0f);
		Assert.True(Playing(defender.player, "Defender Block Good"));
		Assert.True(RunUntil(() => player.HoldingBall != null, 5f));
		Assert.Equal(0f, Vector3.Distance(GuardSpot(player), defender.transform.position), 1);
	}

	// The replay records a shot and plays its last four seconds back at 0.3 speed on both players' animators.
	[Fact]
	public void PlaybackReplaysTheLastFourRecordedSecondsSlowlyOnEveryPlayer() {
		StartDefenderGame();
		ReplayManager replay = Make<ReplayManager>("Replay Manager");
		Animator[] animators = PlayerManager.i.Players.Select(p => p.playerAnimator.animator).ToArray();
		replay.StartRecording();
		Shoot(0f);
		Engine.Run(3f);
		replay.StopRecording();
		float stop = animators[0].recorderStopTime;
		Assert.True(stop > 4f);
		Assert.All(animators, a => Assert.Equal(stop, a.recorderStopTime));

		float began = Time.time;
		replay.Playback();
		Assert.True(replay.PlayingBack);
		Assert.All(animators, a => Assert.Equal(stop - 4f, a.playbackTime, 3));
		Engine.Run(10f);
		Assert.All(animators, a => Assert.Equal(stop - 1f, a.playbackTime, 1));
		Assert.True(RunUntil(() => !replay.PlayingBack, 3.5f));
		Assert.InRange(Time.time - began, 13.3f, 13.5f);
	}

	// With the same draws, team 1's random place is team 0's mirrored across the centre line.
	[Fact]
	public void RandomCourtPlacesOfTheTwoTeamsMirrorAcrossTheCentreLine() {
		Make<Court>("Court");
		for (int seed = 0; seed < 20; seed++) {
			Random.seed = seed;
			Vector3 ours = Court.RandomPosition(0);
			Random.seed = seed;
			Assert.Equal(new Vector3(-ours.x, 0f, ours.z), Court.RandomPosition(1));
		}
	}

	// A point set after a ball as the steering's target is walked to (at the speed the dunk's run-up sets, as a fresh player has none),
	// and its callback runs there.
	[Fact]
	public void APlayerSteeredToAPointAfterABallArrivesThereAndIsCalledBack() {
		StartDefenderGame();
		Player guard = Object.FindObjectOfType<Defender>().player;
		guard.CurrentSpeed = 12f;
		PlayerControlState control = guard.gameObject.AddComponent<PlayerControlState>();
		Engine.Frame();
		control.SetTarget(BallManager.i.CreateBall(new Vector3(-20f, 0f, 10f), 1500));
		Vector3 point = guard.transform.position + new Vector3(0f, 0f, 3f);
		bool called = false;
		control.SetTarget(null, point, c => called = true);

		Assert.True(RunUntil(() => { control.MoveToTargets(); return called; }, 5f));
		Assert.Equal(0f, Vector3.Distance(point.NoY(), guard.transform.position.NoY()), 0);
	}

	// A taunt reads as one until the arms layer has played it: the test plays the taunt state and then another, as the controller would.
	[Fact]
	public void ATauntLastsUntilTheArmsLayerHasPlayedIt() {
		StartDefenderGame();
		Player guard = Object.FindObjectOfType<Defender>().player;
		guard.Taunt(2);
		Engine.Frame();
		Assert.True(guard.playerAnimator.Taunting);
		guard.animator.Play("Score Taunts.2", 2, 0f);
		Engine.Frame();
		Assert.True(guard.playerAnimator.Taunting);
		guard.animator.Play("Arms Layer.Idle", 2, 0f);
		Engine.Frame();
		Assert.False(guard.playerAnimator.Taunting);
	}
}
