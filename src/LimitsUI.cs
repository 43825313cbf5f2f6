/*
 * Shows the remaining shots or the game clock for challenge levels. A new challenge game loads the
 * level's shot and miss allowances and picks clock mode if the game uses a clock, otherwise shots
 * mode if balls are limited. It sets the icon material and position to match. CourtManager events
 * keep adjusting the counters while the UI is hidden, but the text changes only while visible.
 * Show refreshes the shot count, and LateUpdate redraws the clock each frame.
 */
using UnityEngine;

public class LimitsUI : SingletonScript<LimitsUI> {
	
	public CCText headerTextMesh, amountTextMesh;
	public Renderer backgroundRenderer;
	public Vector3 clockIconPos, missesIconPos;
	public Material[] mats;
	
	// Private
	bool visible;
	private ObjectiveUIType objectiveUIType;
	private int missesLeft, shotsLeft;
	
	void OnDisable() {
		GameManager.newGameEvent -= newGameEvent;
		CourtManager.shootEvent -= shootEvent;
		CourtManager.addShotsEvent -= addShotsEvent;
		CourtManager.addMissesEvent -= addMissesEvent;
		CourtManager.addTimeEvent -= addTimeEvent;
	}
	
	void OnEnable() {
		GameManager.newGameEvent += newGameEvent;
		CourtManager.shootEvent += shootEvent;
		CourtManager.addShotsEvent += addShotsEvent;
		CourtManager.addMissesEvent +=  addMissesEvent;
		CourtManager.addTimeEvent += addTimeEvent;
	}
	
	void newGameEvent(GameType gameType, bool firstGame) {
		if (gameType != GameType.Challenges) {
			return;
		}
		Level l = SingletonScript<LevelManager>.i.LevelForNum(SingletonScript<GameManager>.i.CurrentLevel);
		missesLeft = l.misses;
		shotsLeft = l.shots;
		if (SingletonScript<GameManager>.i.UsesClock()) {
			objectiveUIType = ObjectiveUIType.Time;
			backgroundRenderer.material = mats[0];
			backgroundRenderer.transform.localPosition = clockIconPos;
		} else if (SingletonScript<GameManager>.i.UsesLimitedBalls()) {
			objectiveUIType = ObjectiveUIType.Shots;
			backgroundRenderer.material = mats[1];
			backgroundRenderer.transform.localPosition = missesIconPos;
			amountTextMesh.Text = shotsLeft.ToString("n0");
		}
	}
	
	void shootEvent(Player player, Ball ball, ShotType shotType) {
		if (objectiveUIType != ObjectiveUIType.Shots) {
			return;
		}
		// Keeps the shot count between 0 and 1000.
		shotsLeft = Mathf.Clamp(shotsLeft - 1, 0, 1000);
		if (!visible) {
			return;
		}
		amountTextMesh.Text = shotsLeft.ToString();
	}
	
	void addShotsEvent(int shots) {
		shotsLeft += shots;
		if (!visible) {
			return;
		}
		amountTextMesh.Text = shotsLeft.ToString();
	}
	
	void addMissesEvent(int misses) {
		missesLeft += misses;
		if (!visible) {
			return;
		}
		amountTextMesh.Text = missesLeft.ToString();
	}
	
	/// <summary>
	/// Only pulses the icon. LateUpdate shows the new time in the clock text.
	/// </summary>
	void addTimeEvent(int seconds) {
		BerpIn.BerpInTransform(backgroundRenderer.transform, 0.3f, 1.4f);
	}
	
	/// <summary>
	/// At 3 seconds or more, the clock shows whole seconds rounded up (12.2 shows 13s). Below 3 it
	/// shows one decimal (2.43 shows 2.4s).
	/// </summary>
	void LateUpdate() {
		if (!visible) {
			return;
		}
		if (objectiveUIType == ObjectiveUIType.Time) {
			if (SingletonScript<CourtManager>.i.GameClock >= 3) {
				amountTextMesh.Text = Mathf.CeilToInt(SingletonScript<CourtManager>.i.GameClock).ToString() + "s";
			} else {
				amountTextMesh.Text = SingletonScript<CourtManager>.i.GameClock.ToString("0.0") + "s";
			}
		}
	}
	
	public void Show() {
		Utilityx.SetVisibility(transform, true);
		visible = true;
		if (SingletonScript<GameManager>.i.GameType != GameType.Challenges) {
			return;
		}
		if (SingletonScript<GameManager>.i.UsesClock()) {
		} else if (SingletonScript<GameManager>.i.UsesLimitedBalls()) {
			amountTextMesh.Text = shotsLeft.ToString("n0");
		}
	}
	
	public void Hide() {
		Utilityx.SetVisibility(transform, false);
		visible = false;
	}
}
