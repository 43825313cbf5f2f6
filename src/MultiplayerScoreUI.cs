/*
 * Shows both players' names and scores in a multiplayer match. While visible, it counts each
 * displayed score up toward CourtManager's live score every frame. OnEnable and OnDisable
 * subscribe to and unsubscribe from game and score events. A new game resets both displayed counts
 * to zero, and game end snaps them to the final scores. The attached AudioSource plays while
 * counting and is stopped when neither side is behind or a game starts or ends.
 */
using UnityEngine;
using System.Collections.Generic;

using Parse;

public class MultiplayerScoreUI : SingletonScript<MultiplayerScoreUI> {
  public CCText textMesh1, textMesh2;
  public CCText playerName1, playerName2;
  
  /// <summary>
  /// These are the displayed scores, which may be fractional and lag behind the real ones. They
  /// only move upward.
  /// </summary>
  float visiblePoints1, visiblePoints2;
  
  Vector3 startScale;
  Vector3 startPos;
  
  bool visible;
  float textOffset;
  
  bool countingPoints;
  
  List<int> pointsEarnedList = new List<int>();
  
  public bool Visible {
    get { return visible; }
  }
  
  public float TextOffset {
    get { return textOffset; }
  }
  
  public bool CountingPoints {
    get { return countingPoints; }
  }
  
  void OnEnable() {
    GameManager.newGameEvent += newGameEvent;
    GameManager.endGameEvent += endGameEvent;
    CourtManager.scoreEvent += scoreEvent;
  }

  void OnDisable() {
    GameManager.newGameEvent -= newGameEvent;
    GameManager.endGameEvent -= endGameEvent;
    CourtManager.scoreEvent -= scoreEvent;
  }

  void Awake() {
  }

  public void Show() {
    Utilityx.SetVisibility(transform, true);
    playerName1.Text = MultiplayerManager.i.Alias();
    playerName2.Text = MultiplayerManager.i.opponentName;
    visible = true;
  }

  public void Hide() {
    Utilityx.SetVisibility(transform, false);
    visible = false;
  }

  void newGameEvent(GameType gameType, bool firstGame) {
    visiblePoints1 = 0;
    visiblePoints2 = 0;
    GetComponent<AudioSource>().Stop();
  }

  void Update() {
    if (!visible) return;

    // Reset each frame. UpdateText sets it back to true if either score is still behind.
    countingPoints = false;
    UpdateText(CourtManager.i.OurScore(), ref visiblePoints1, textMesh1);
    UpdateText(CourtManager.i.OpponentScore(), ref visiblePoints2, textMesh2);
    // The count sound runs while either side is still counting up.
    if (!countingPoints && GetComponent<AudioSource>().isPlaying) {
      GetComponent<AudioSource>().Stop();
    }
  }
  
  /// <summary>
  /// Eases visiblePoints toward amount at a speed chosen from the gap. For example, a displayed 0
  /// against an amount of 2500 is a gap of 2500, which is over 2000, so the count runs at 4000
  /// points per second. A gap of 300 uses the base 500. A zero score shows "0" without touching
  /// visiblePoints, and a score below the displayed value leaves the text unchanged.
  /// </summary>
  void UpdateText(float amount, ref float visiblePoints, CCText textMesh) {
    
    if (amount == 0) {
      textMesh.Text = "0";
    } else if (amount > visiblePoints) {
      float speed = 500;
      if (Mathf.Abs((int)visiblePoints - amount) > 4000) {
        speed = 8000;
      } else if (Mathf.Abs((int)visiblePoints - amount) > 2000) {
        speed = 4000;
      } else if (Mathf.Abs((int)visiblePoints - amount) > 1000) {
        speed = 1500;
      } else if (Mathf.Abs((int)visiblePoints - amount) > 500) {
        speed = 800;
      }
      
      visiblePoints = Mathf.MoveTowards(visiblePoints, amount, Time.deltaTime * speed);
      // "n0" formats with group separators and no decimals, so the fractional count is shown
      // rounded.
      textMesh.Text = visiblePoints.ToString("n0");
      if (!GetComponent<AudioSource>().isPlaying) {
      GetComponent<AudioSource>().Play();
      }
      
      countingPoints = true;
    }
  }

  void scoreEvent(Player player, Ball ball, int points, ShotType shotType) {
    
    if (!visible || points <= 0) return;
  }

  /// <summary>
  /// Jumps both displays straight to the final scores, so no partial count is left running after
  /// the game ends.
  /// </summary>
  void endGameEvent(EndGameType endType, int level) {
    
    visiblePoints1 = CourtManager.i.OurScore();
    visiblePoints2 = CourtManager.i.OpponentScore();
    textMesh1.Text = visiblePoints1.ToString("n0");
    textMesh2.Text = visiblePoints2.ToString("n0");
    GetComponent<AudioSource>().Stop();
  }
}
