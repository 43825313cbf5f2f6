using UnityEngine;
using Xunit;

// The dunk meter and the dunk, through the game's own classes, in a challenge round (whose HUD shows the meter).
public class DunkTests : GameTest {
	static float Bar() { return DunkPowerUI.i.headerBar.GetComponent<Renderer>().material.GetTextureOffset("_AlphaTex").y; }

	[Fact]
	public void MadeShotsRaiseTheMeterAMissDrainsItAndADunkSpotFillsItForTheDunkButton() {
		Dunk.StartChallenge();
		Player player = PlayerManager.i.MainPlayer;
		DunkPowerUI meter = DunkPowerUI.i;
		Assert.True(meter.Visible);
		Assert.True(meter.button.Visible);
		Assert.Equal(0.38f, Bar(), 4);

		Shoot(0f);
		Assert.Equal(0.225f, player.DunkPower, 4);
		Engine.Run(0.6f);
		Assert.Equal(0.38f - 0.78f * 0.225f, Bar(), 4);
		Shoot(300f);
		Assert.Equal(0f, player.DunkPower);
		Engine.Run(0.6f);
		Assert.Equal(0.38f, Bar(), 4);
		Assert.False(meter.IsFull);

		Dunk.SpotUnderPlayer();
		Assert.True(RunUntil(() => player.DunkPower == 1f, 0.1f));
		Assert.True(RunUntil(() => meter.IsFull, 0.6f));
		Assert.Equal(-0.4f, Bar(), 4);
		Assert.True(meter.dunkText.GetComponent<Renderer>().enabled);
		Assert.True(meter.particles.isPlaying);
	}

	// The meter faded, a new game begun or the HUD hidden while the bar rises leaves a meter that still follows the power.
	[Fact]
	public void AFadeANewGameOrAHideWhileTheBarRisesLeavesTheMeterFollowingThePower() {
		Dunk.StartChallenge();
		Shoot(0f);
		DunkPowerUI.i.FadeAndHide();
		Engine.Run(1f);
		GameUI.i.Show();
		Shoot(0f);
		Engine.Run(0.6f);
		Assert.Equal(0.38f - 0.78f * PlayerManager.i.MainPlayer.DunkPower, Bar(), 4);

		Shoot(0f);
		GameManager.i.NewGame(false, 0);
		Assert.True(RunUntil(() => CourtManager.i.GameOn && DunkPowerUI.i.Visible, 15f));
		Assert.Equal(0.38f, Bar(), 4);

		Dunk.SpotUnderPlayer();
		Assert.True(RunUntil(() => PlayerManager.i.MainPlayer.DunkPower == 1f, 0.1f));
		Engine.Frame();
		GameUI.i.HideAll();
		GameUI.i.Show();
		Assert.True(RunUntil(() => DunkPowerUI.i.IsFull, 1f));
		Assert.Equal(-0.4f, Bar(), 4);
	}

	// Fills the meter from a dunk spot and presses the dunk button; returns the basket.
	static Basket PressDunk() {
		Dunk.SpotUnderPlayer();
		Assert.True(RunUntil(() => DunkPowerUI.i.IsFull, 2f));
		DunkPowerUI.i.button.ForceClick();
		Assert.True(RunUntil(() => PlayerManager.i.MainPlayer.IsDunking(), 2f));
		return PlayerManager.i.MainPlayer.TargetBasket;
	}

	// A jump shot leaves the player Landing (the ball comes back in the hold-ball pose, and the stand-in's animator has no controller to
	// play anything after it); the dunk's run-up cross-fades the body to its move state, which PlayerAnimator.Step reads to set Idle.
	[Fact]
	public void ThreeTapsOnTimeScoreThreeTimesTheBallAndBreakTheBackboard() {
		Dunk.StartChallenge();
		Player player = PlayerManager.i.MainPlayer;
		Shoot(0f);
		Assert.True(RunUntil(() => player.CanShoot(), 5f));
		Assert.Equal(PlayerAnimator.State.Landing, player.State);
		Basket basket = PressDunk();

		Assert.Equal("PERFECT", Dunk.Tap(0, 1f));
		Assert.Equal(0.3f, Time.timeScale, 2);
		Assert.Equal("PERFECT X2", Dunk.Tap(1, 1f));
		Assert.Equal("PERFECT X3", Dunk.Tap(2, 1f));
		Assert.Equal(750, DunkManager.i.DunkPoints);
		Assert.True(RunUntil(() => !player.IsDunking(), 10f));
		Assert.Equal(PlayerAnimator.State.Hanging, player.State);
		Assert.InRange(Vector3.Distance(player.transform.position.NoY(), basket.dunkTargetTransform.position.NoY()), 2f, 3f);
		Assert.Equal("YYY", DunkManager.i.AnalyticsDunkResults);
		Assert.Equal(300 + 750, CourtManager.i.OurScore());
		Assert.Equal(1, player.Dunks);
		Assert.Equal(1, player.PerfectDunks);
		Assert.True(basket.BackboardGlass.Broken);
		Assert.True(RunUntil(() => !DunkManager.i.Dunking && Time.timeScale == 1f, 2f));
		Assert.True(RunUntil(() => player.CanShoot() && DunkPowerUI.i.Visible, 5f));
		Assert.False(DunkPowerUI.i.IsFull);
	}

	[Fact]
	public void ThreeTapsOffTimeAreADunkMissThatCostsAMiss() {
		Dunk.StartChallenge();
		Player player = PlayerManager.i.MainPlayer;
		Basket basket = PressDunk();

		Assert.Equal("TOO EARLY", Dunk.Tap(0, 0.2f));
		Assert.Equal("SLIGHTLY LATE", Dunk.Tap(1, 1.15f));
		Assert.Equal("TOO LATE", Dunk.Tap(2, float.PositiveInfinity));
		Assert.True(RunUntil(() => !player.IsDunking(), 10f));
		Assert.Equal("NNN", DunkManager.i.AnalyticsDunkResults);
		Assert.Equal(0, DunkManager.i.DunkPoints);
		Assert.Equal(0, CourtManager.i.OurScore());
		Assert.Equal(1, player.Dunks);
		Assert.Equal(2, GameManager.i.MissesLeft);
		Assert.False(basket.BackboardGlass.Broken);
	}
}
