/*
 * Shows a horizontal, scrollable row of high scores for one level: the player's own score and
 * those of Facebook friends. Awake builds a fixed pool of score slots from one template. Show
 * collects and sorts the scores, writes them into the first slots, hides the rest and sets how far
 * the scroller may move.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelHighScoreUI : MonoBehaviour {
	
	/// <summary>
	/// Slot 0 is the template itself; the rest are its clones.
	/// </summary>
	private List< Transform > scoreList;
	public Texture2D normalBackground;
	public Texture2D facebookBackground;
	
	public Transform backgroundTransform;
	public Transform playerIconGroup;
	public Transform playerIconTransform;
	public UIScroller scroller;
	public UIButton button;

	void Awake() {
		scoreList = new List< Transform >();
		scoreList.Add(playerIconGroup);
		
		//hardcoded for now
		var width = 0.52f;
		
		// Makes 99 clones, so 100 slots in all; scores past the 100th are not shown.
		for(var i = 1; i < 100; i++) {
			var icon = (GameObject)Instantiate(playerIconGroup.gameObject);
			icon.transform.parent = playerIconGroup.parent;
			// Each slot sits 0.52 further along x, e.g. slot 3 at the template's x plus 1.56.
			icon.transform.localPosition = new Vector3(playerIconGroup.transform.localPosition.x + i * width, playerIconGroup.transform.localPosition.y, playerIconGroup.transform.localPosition.z);
			icon.name = "Player " + i;
			icon.SetActive(false);
			
			scoreList.Add(icon.transform);
		}
		
		backgroundTransform.GetComponent< Renderer >().material.mainTexture = normalBackground;
		playerIconGroup.gameObject.SetActive(false);
	}
	
	public void Show(int levelNum) {
		var playerScores = new List< LevelScore >();
		var highScore = LevelManager.i.LevelForNum(levelNum).highScore;
		button.Hide();
		
		// -1 means the player has no score for this level, so no own entry is added.
		if(highScore != -1) {
			LevelScore levelScore = new LevelScore();
			levelScore.playerId = ParseUserManager.i.FacebookID;
			levelScore.score = highScore;
			levelScore.icon = ParseUserManager.i.FacebookIcon;
			playerScores.Add(levelScore);
		}

		var dict = ParseUserManager.i.FacebookFriendsDict;
		var keys = new List<string>(dict.Keys);
		
		foreach(string key in keys) {
			// A friend counts only when their highScores list reaches index levelNum.
			if(dict.ContainsKey(key) && dict[key].highScores.Count > levelNum) {
				var score = dict[key].highScores[levelNum];
				var icon = dict[key].icon;
				
				LevelScore levelScore = new LevelScore();
				levelScore.playerId = key;
				levelScore.score = score;
				levelScore.icon = icon;
				playerScores.Add(levelScore);
			}
		}
		
		// An ascending sort followed by Reverse puts the highest score first; List.Sort is
		// unstable, so the order of equal scores isn't fixed.
		playerScores.Sort(
			delegate(LevelScore a, LevelScore b) {
				return a.score.CompareTo(b.score);
			}
		);
		playerScores.Reverse();
		
		if(playerScores.Count == 0) {
			Utilityx.SetVisibility(transform, false);
		} else {
			Utilityx.SetVisibility(transform, true);
		}
		
		for(var i = 0; i < scoreList.Count; i++) {
			var display = i < playerScores.Count;
			scoreList[i].gameObject.SetActive(display);
			
			if(i == 0 && display) {
				button.Show();
			}
			
			if(display) {
				var icon = scoreList[i].Find("Icon").GetComponent< Renderer >();
				var background = scoreList[i].Find("background").GetComponent< Renderer >();
				
				// When logged in, the player's own entry gets normalBackground and friends get
				// facebookBackground; when logged out, icons are hidden and backgrounds are left
				// as they were.
				if(ParseUserManager.i.LoggedIn) {
					Utilityx.SetVisibility(icon.transform, true);
					icon.material.mainTexture = playerScores[i].icon;
					if(playerScores[i].playerId == ParseUserManager.i.FacebookID) {
						background.material.mainTexture = normalBackground;
					} else {
						background.material.mainTexture = facebookBackground;
					}
				} else {
					Utilityx.SetVisibility(icon.transform, false);
				}
				
				var scoreText = scoreList[i].Find("Score Text").GetComponent< CCText >();
				scoreText.Text = playerScores[i].score.ToString("n0");
			}
		}
		
		scroller.Show(true);
		
		// Zero or one score leaves no room to scroll.
		if(playerScores.Count <= 1) {
			scroller.scrollXRange = new Rangef(0, 0);
		} else {
			// The scroll range follows the slots' 0.52 step, e.g. 3 scores give -1.14 to 0.1.
			scroller.scrollXRange = new Rangef((playerScores.Count - 1) * -0.52f - 0.1f, 0.1f);
		}
	}
	
	public void Hide() {
		scroller.Hide();
		button.Hide();
	}
	
	void PlayerScorePressed() {
	}
	
	/// <summary>
	/// One collected score, kept with its owner's id and icon for sorting and display.
	/// </summary>
	private struct LevelScore {
		public string playerId;
		public int score;
		//icon
		public Texture2D icon;
	}
}
