/*
 * Shows progress toward one alternate objective of the current level as "count / target", with an
 * icon and an info popup describing it. Show reads the target for the given type from the level
 * data and resets the display. While visible, Update reads the main player's live stat every frame
 * and rewrites the count only when it changes. Tapping the widget toggles the popup, and ShowPopup
 * displays it for a fixed time. The component subscribes to game and level events only while it is
 * enabled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ObjectiveUI : MonoBehaviour {

	/// <summary>
	/// objectiveIcons, objectiveNames and objectiveDescriptions are indexed by
	/// (int)AltObjectiveType, so each array needs one entry per enum value, in enum order.
	/// </summary>
	public Texture2D[] objectiveIcons;
	public string[] objectiveNames;
	public string[] objectiveDescriptions;

	public Transform backgroundTransform;
	public Transform iconTransform;
	public CCText textMesh;
	public CCText targetText;
	
	public Transform infoPopupTransform;
	public Transform infoPopupIconTransform;
	public CCText infoPopupHeaderText;
	public CCText infoPopupBodyText;

	private bool visible = false;
	public bool Visible {
		get { return visible; }
	}

	private bool popupVisible = false;
	private bool updating = false;
	private int shownNum = 0;
	private int targetNum = 0;
	private AltObjectiveType type;
	private UIButton uiButton;
	
	public AltObjectiveType Type {
		get { return type; }
	}

	void OnEnable () {
		GameManager.newGameEvent += newGameEvent;
		LevelManager.completedObjectiveEvent += completedObjectiveEvent;
	}
	
	void OnDisable () {
		GameManager.newGameEvent -= newGameEvent;
		LevelManager.completedObjectiveEvent -= completedObjectiveEvent;
	}

	void Awake () {
		uiButton = gameObject.GetComponent<UIButton>();
	}
	
	void newGameEvent (GameType gameType, bool firstGame) {
		if (gameType != GameType.Challenges) {
			return;
		}
	}

	void Update () {
		if (!visible) { return; }

		int currentNum = 0;
		// Once the best streak has reached the level's target, the best streak stays displayed;
		// otherwise the ongoing streak is shown. With a target of 5, best 6 and current 1 gives 6,
		// while best 3 and current 2 gives 2.
		if (type == AltObjectiveType.ShotsInARow) {
			Level level = SingletonScript<LevelManager>.i.LevelForNum (SingletonScript<GameManager>.i.CurrentLevel);
			int mostShotsInaRow = SingletonScript<PlayerManager>.i.MainPlayer.MostShotsInARow;
			int shotsInaRow = SingletonScript<PlayerManager>.i.MainPlayer.ShotsInARow;
			currentNum = mostShotsInaRow >= level.shotsInARow ? mostShotsInaRow : shotsInaRow;
		}
		else if (type == AltObjectiveType.PerfectShots) {
			currentNum = SingletonScript<PlayerManager>.i.MainPlayer.PerfectShots;
		}
		else if (type == AltObjectiveType.Dunks) {
			currentNum = SingletonScript<PlayerManager>.i.MainPlayer.Dunks;
		}
		else if (type == AltObjectiveType.PerfectDunks) {
			currentNum = SingletonScript<PlayerManager>.i.MainPlayer.PerfectDunks;
		}
		
		// Comparing against shownNum avoids rebuilding the text on every frame.
		if (shownNum != currentNum) {
			textMesh.Text = currentNum.ToString ();
			shownNum = currentNum;
		}
	}
	
	void completedObjectiveEvent (ObjectiveType type) {
	}

	public void Show (AltObjectiveType t) {
		type = t;
		Level currentLevel = SingletonScript<LevelManager>.i.LevelForNum (SingletonScript<GameManager>.i.CurrentLevel);
		if (type == AltObjectiveType.ShotsInARow) {
			targetNum = currentLevel.shotsInARow;
		}
		else if (type == AltObjectiveType.PerfectShots) {
			targetNum = currentLevel.perfectShots;
		}
		else if (type == AltObjectiveType.Dunks) {
			targetNum = currentLevel.dunks;
		}
		else if (type == AltObjectiveType.PerfectDunks) {
			targetNum = currentLevel.perfectDunks;
		}
		
		iconTransform.GetComponent<Renderer>().material.mainTexture = objectiveIcons[((int)type)];
		infoPopupIconTransform.GetComponent<Renderer>().material.mainTexture = objectiveIcons[((int)type)];
		infoPopupHeaderText.Text = objectiveNames[((int)type)];
		infoPopupBodyText.Text = objectiveDescriptions[((int)type)];
		
		// Resetting to 0 means the next Update writes the real count whenever it differs from
		// zero.
		shownNum = 0;
		textMesh.Text = shownNum.ToString ();
		
		targetText.Text = "/ " + targetNum.ToString ();
	
		Utilityx.SetVisibility (transform, true);
		visible = true;

		uiButton.Show ();

		// The popup starts hidden on each Show, and popupVisible is reset to match so that
		// ButtonPressed's toggle stays in step.
		Utilityx.SetVisibility (infoPopupTransform, false);
		popupVisible = false;

		updating = true;
	}

	public void Hide () {
		Utilityx.SetVisibility (transform, false);
		visible = false;

		uiButton.Hide ();
		
		updating = false;
	}
	
	/// <summary>
	/// Toggles the popup and plays a sound; the pop-in animation runs only when the popup opens.
	/// </summary>
	void ButtonPressed () {
		popupVisible = !popupVisible;
		Utilityx.SetVisibility (infoPopupTransform, popupVisible);
		SingletonScript<UIManager>.i.PlaySound (UISound.AltButton);
		if (popupVisible) {
			BerpIn.BerpInTransform (infoPopupTransform, 0.35f, 0.01f);
		}
	}

	public void ShowPopup () {
		StartCoroutine (ShowPopupHelper ());
	}
		
	/// <summary>
	/// WaitForSeconds uses scaled time, so the 4.5 s display lasts longer in real time when the
	/// game is slowed.
	/// </summary>
	IEnumerator ShowPopupHelper () {
		Utilityx.SetVisibility (infoPopupTransform, true);
		BerpIn.BerpInTransform (infoPopupTransform, 0.35f, 0.01f);
		yield return new WaitForSeconds (4.5f);
		Utilityx.SetVisibility (infoPopupTransform, false);
	}
}
