/*
 * Keeps a trophy hidden until Show is called with a star count, then swaps in that count's texture
 * and rim colour and can drop the trophy into place from above. The visible flag and Visible
 * mirror every Show and Hide call. Awake hides the trophy at startup, and the new-game and
 * title-launch events hide it again.
 */
using UnityEngine;
using System.Collections;

public class FloatingTrophy : SingletonScript<FloatingTrophy> {

	public Bobber bobber;
	public Renderer trophyRenderer;
	public Texture2D[] trophyTextures;
	public Color[] rimColors = new Color[]{Colorx.Hex("FFBD7B"), Colorx.Hex("FFFFFF"), Colorx.Hex("FFFFFF")};

	private bool visible;
	public bool Visible {
		get {
			return visible;
		}
	}
	
	void OnEnable() {
		GameManager.newGameEvent += newGameEvent;
		TitleManager.titleLaunchedEvent += titleLaunchedEvent;
	}
	
	void OnDisable() {
		GameManager.newGameEvent -= newGameEvent;
		TitleManager.titleLaunchedEvent -= titleLaunchedEvent;
	}
	
	void Awake() {
		Hide();
	}

	public void Show(int starCount, bool animate) {
		// starCount is 1-based and indexes two parallel arrays, so it must lie between 1 and the
		// shorter array's length; with the default three rim colours, 1 to 3 works and 0 or 4
		// throws.
		trophyRenderer.material.mainTexture = trophyTextures[starCount-1];
		trophyRenderer.material.SetColor("_RimColor", rimColors[starCount-1]);
		Utilityx.SetVisibility(transform, true);
		visible = true;

		// Hide turns the bobber off, but Show never turns it back on.
		if (animate)
			StartCoroutine(FloatInHelper());
	}
	IEnumerator FloatInHelper() {
		// The trophy's current position is the landing spot; it starts 12 units higher and eases
		// down over 2.5 seconds.
		Vector3 startPos = transform.position + Vector3.up * 12f;		
		Vector3 targetPos = transform.position;
		float timer = 0f;
		float length = 2.5f;

		while (timer < length) {
			transform.position = Vector3x.Hermite(startPos, targetPos, timer/length);
			timer += Time.deltaTime;
			yield return null;
		}
		// The last frame's fraction stays below 1, so this snap lands it exactly on the target.
		transform.position = targetPos;
	}
	
	public void Hide() {
		bobber.enabled = false;
		Utilityx.SetVisibility(transform, false);
		visible = false;
	}

	void newGameEvent(GameType gameType, bool firstGame) {
		Hide();
	}

	void titleLaunchedEvent(bool firstLaunch) {
		Hide();
	}
}
