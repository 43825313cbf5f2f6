/*
 * Counts down the misses a challenge level allows, starting from the level's allowance at each new
 * challenge game and glowing the icon on each miss. It starts hidden; counting continues while
 * hidden, but the text changes only while visible.
 */
using UnityEngine;

public class MissesUI : SingletonScript<MissesUI> {
	
	public CCText textMesh;
	public Transform missTransform;
	
	// Private
	private bool visible;
	private int missesLeft;
	
	void OnDisable() {
		GameManager.newGameEvent -= newGameEvent;
		CourtManager.missEvent -= missEvent;
	}
	
	void OnEnable() {
		GameManager.newGameEvent += newGameEvent;
		CourtManager.missEvent += missEvent;
	}
	
	void Awake() {
		Hide();
	}
	
	void newGameEvent(GameType gameType, bool firstGame) {
		if (gameType != GameType.Challenges) {
			return;
		}
		Level l = SingletonScript<LevelManager>.i.LevelForNum(SingletonScript<GameManager>.i.CurrentLevel);
		missesLeft = l.misses;
		textMesh.Text = missesLeft.ToString();
	}
	
	void missEvent(Player player, Ball ball, int points, ShotType shotType) {
		// The miss count never drops below zero.
		missesLeft = Mathf.Clamp(missesLeft - 1, 0, 1000);
		if (!visible) {
			return;
		}
		textMesh.Text = missesLeft.ToString();
		GlowOut.GlowOutTransform(missTransform, 1.25f, 3);
	}
	
	public void Show() {
		Utilityx.SetVisibility(transform, true);
		visible = true;
	}
	
	public void Hide() {
		Utilityx.SetVisibility(transform, false);
		visible = false;
	}
}
