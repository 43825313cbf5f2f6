/*
 * Shows the shots left in a challenge level. A new challenge game loads the count from the level's
 * data, and each shot lowers it by one, never below zero. The count is tracked even while hidden
 * and redrawn by Show.
 */
using UnityEngine;

public class ShotUI : SingletonScript<ShotUI> {
  public CCText textMesh;
  
  bool visible;
  
  int shotsLeft;

  void OnDisable() {
    GameManager.newGameEvent -= newGameEvent;
    CourtManager.shootEvent -= shootEvent;
  }

  void OnEnable() {
    GameManager.newGameEvent += newGameEvent;
    CourtManager.shootEvent += shootEvent;
  }

  void newGameEvent(GameType gameType, bool firstGame) {
    // Other game types leave shotsLeft and the text as they were.
    if (gameType != GameType.Challenges) return;
    
    Level level = LevelManager.i.LevelForNum(GameManager.i.CurrentLevel);
    shotsLeft = level.shots;
    
    textMesh.Text = shotsLeft.ToString();
  }

  void shootEvent(Player player, Ball ball, ShotType shotType) {
    // Clamping to 0..1000 keeps extra shots from driving the count below zero.
    shotsLeft = Mathf.Clamp(shotsLeft - 1, 0, 1000);
    if (!visible) return;
    
    textMesh.Text = shotsLeft.ToString();
  }

  public void Show() {
    Utilityx.SetVisibility(transform, true);
    visible = true;
    
    textMesh.Text = shotsLeft.ToString();
  }

  public void Hide() {
    Utilityx.SetVisibility(transform, false);
    visible = false;
  }
}
