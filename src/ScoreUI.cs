/*
 * Shows the local player's score. Each frame it counts the displayed value up toward
 * CourtManager's score with a count sound, and enlarges the text by 1.2 while counting. In
 * challenge games a "/ target" label follows the score and shifts it left for longer targets,
 * while arcade scores get a "pts" suffix. Point amounts queued in pointsEarnedList play one at a
 * time as a sliding banner, and completing a score objective makes the background glow. A new game
 * resets the count, and game end jumps it to the final score.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Parse;

public class ScoreUI : SingletonScript<ScoreUI> {
  public CCText textMesh, targetTextMesh;
  public CCText newPointsText;
  public Transform textContrainer, newPointsContainer, newPointsBackground;
  public ParticleSystem flameParticles;
  public Transform backgroundTransform;
  
  float visiblePoints;
  
  Vector3 startScale;
  Vector3 startPos;
  
  bool visible;
  /// <summary>
  /// Horizontal shift of the score text chosen in Show, exposed through TextOffset.
  /// </summary>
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
    LevelManager.completedObjectiveEvent += completedObjectiveEvent;
  }

  void OnDisable() {
    GameManager.newGameEvent -= newGameEvent;
    GameManager.endGameEvent -= endGameEvent;
    CourtManager.scoreEvent -= scoreEvent;
    LevelManager.completedObjectiveEvent -= completedObjectiveEvent;
  }

  void Awake() {
    // Rest scale and position captured once, so later enlargement and offsets are applied relative
    // to them rather than compounding.
    startScale = textMesh.transform.localScale;
    startPos = textMesh.transform.localPosition;
  }

  public void Show() {
    Utilityx.SetVisibility(transform, true);
    Utilityx.SetVisibility(newPointsContainer, false);
    newPointsBackground.GetComponent<Renderer>().enabled = false;
    
    if (GameManager.i.GameType == GameType.Challenges) {
      Level level = LevelManager.i.LevelForNum(GameManager.i.CurrentLevel);
      targetTextMesh.Text = "/ " + level.TargetDisplay();
      
      // Text length includes the "/ " prefix, so target displays of up to 3 characters keep offset
      // 0. Each extra character moves the score 0.4 further left: "/ 12,500" is 8 characters,
      // giving -1.2. Lengths over 9 keep whatever offset was last set.
      if (targetTextMesh.Text.Length <= 5) {
        textOffset = 0;
      } else if (targetTextMesh.Text.Length == 6){
        textOffset = -0.4f;
      } else if (targetTextMesh.Text.Length == 7){
        textOffset = -0.8f;
      } else if (targetTextMesh.Text.Length == 8){
        textOffset = -1.2f;
      } else if (targetTextMesh.Text.Length == 9){
        textOffset = -1.6f;
      }
      textMesh.transform.localPosition = startPos + Vector3.right * textOffset;
    } else {
      targetTextMesh.Text = string.Empty;
      // Without a target label the score sits 2.25 right of its rest position, and textOffset is
      // left as it was.
      textMesh.transform.localPosition = startPos + Vector3.right * 2.25f;
    }
    
    visible = true;
  }

  public void Hide() {
    Utilityx.SetVisibility(transform, false);
    visible = false;
  }

  void newGameEvent(GameType gameType, bool firstGame) {
    visiblePoints = 0;
    GetComponent<AudioSource>().Stop();
  }

  void Update() {
    if (!visible) return;

    float score = CourtManager.i.OurScore();
    if (score == 0) {
      textMesh.Text = "0";
      textMesh.transform.localScale = startScale;
      if (GameManager.i.GameType == GameType.Arcade) {
        textMesh.Text += "pts";
      }
    } else if (score > visiblePoints) {
      
      // A gap of 1200 is over 1000, so the count runs at 1500 points per second, which is 25
      // points a frame at 60 fps. Gaps of 500 or less use the base 500.
      float speed = 500;
      if (Mathf.Abs((int)visiblePoints - score) > 4000) {
        speed = 8000;
      } else if (Mathf.Abs((int)visiblePoints - score) > 2000) {
        speed = 4000;
      } else if (Mathf.Abs((int)visiblePoints - score) > 1000) {
        speed = 1500;
      } else if (Mathf.Abs((int)visiblePoints - score) > 500) {
        speed = 800;
      }
      
      visiblePoints = Mathf.MoveTowards(visiblePoints, score, Time.deltaTime * speed);
      textMesh.Text = visiblePoints.ToString("n0");
      textMesh.transform.localScale = startScale * 1.2f;
      if (GameManager.i.GameType == GameType.Arcade) {
        textMesh.Text += "pts";
      }
      
      if (!GetComponent<AudioSource>().isPlaying) {
        GetComponent<AudioSource>().Play();
      }
      
      countingPoints = true;
    } else {
      // Reached when the display has caught up or the real score is below it: normal scale, the
      // sound stops and counting ends.
      textMesh.transform.localScale = startScale;
      
      if (GetComponent<AudioSource>().isPlaying) {
        GetComponent<AudioSource>().Stop();
      }
      
      countingPoints = false;
    }
    
    
    
    // A banner starts only when none is running, so queued amounts play in order, one after
    // another.
    if (pointsEarnedList.Count > 0 && !animating) {
      int points = pointsEarnedList[0];
      pointsEarnedList.RemoveAt(0);
      StartCoroutine(AnimatePointsHelper(points));
    }
  }

  void scoreEvent(Player player, Ball ball, int points, ShotType shotType) {
    
    if (!visible || points <= 0) return;
  }

  void completedObjectiveEvent(ObjectiveType type) {
    if (type == ObjectiveType.Score) {
      GlowOut.GlowOutTransform(backgroundTransform, 2.4f, 1f);
    }
  }

  /// <summary>
  /// True for the whole banner animation. Update waits for it to clear before starting the next
  /// banner.
  /// </summary>
  bool animating;
  IEnumerator AnimatePointsHelper(int points) {
    
    float timer = 0;
    float length = 0.2f;
    
    // A 50-point award is labelled as perfect.
    if (points == 50) {
      newPointsText.Text = "PERFECT! +" + points.ToString("n0");
    } else {
      newPointsText.Text = "SCORE +" + points.ToString("n0");
    }
  
    Utilityx.SetVisibility(newPointsContainer, true);
    newPointsBackground.GetComponent<Renderer>().enabled = true;
    
    // Slides in from 2 units left to the rest position while fading in, holds for 0.5 seconds,
    // then slides 2 units right while fading out. It ends back at the rest position, hidden, after
    // about 0.9 seconds of unscaled time.
    Vector3 startPos = newPointsContainer.localPosition;
    Vector3 targetPos = newPointsContainer.localPosition + (Vector3.right * -2.0f);
    Vector3 endPos = newPointsContainer.localPosition + (Vector3.right * 2.0f);
  
    animating = true;
    
    while (timer < length) {
      Vector3 newPos = Vector3x.Hermite(targetPos, startPos, timer/length);
    newPointsContainer.localPosition = newPos;
    newPointsText.GetComponent<Renderer>().material.color = Color.Lerp(Colorx.transparentWhite, Color.white, timer/length);
    newPointsBackground.GetComponent<Renderer>().material.color = Color.Lerp(Colorx.transparentWhite, Color.white, timer/length);
    
      // Unscaled time cancels slow motion and goes on while the game is paused.
      timer += Time.unscaledDeltaTime;
      yield return null;
    }
    
    float holdTimer = 0;
    float holdLength = 0.5f;
    while (holdTimer < holdLength) {
      holdTimer += Time.unscaledDeltaTime;
      yield return null;
    }
    
    timer = 0;
    while (timer < length) {
      Vector3 newPos = Vector3x.Hermite(startPos, endPos, timer/length);
    newPointsContainer.localPosition = newPos;
    newPointsText.GetComponent<Renderer>().material.color = Color.Lerp(Color.white, Colorx.transparentWhite, timer/length);
    newPointsBackground.GetComponent<Renderer>().material.color = Color.Lerp(Color.white, Colorx.transparentWhite, timer/length);
    
      timer += Time.unscaledDeltaTime;
      yield return null;
    }
    
    
    newPointsContainer.localPosition = startPos;
    Utilityx.SetVisibility(newPointsContainer, false);
    newPointsBackground.GetComponent<Renderer>().enabled = false;
    
    animating = false;
  }

  /// <summary>
  /// Snaps visiblePoints to the final score, so Update stops counting and the sound is stopped.
  /// </summary>
  void endGameEvent(EndGameType endType, int level) {
    float score = CourtManager.i.OurScore();
    visiblePoints = score;
    GetComponent<AudioSource>().Stop();
  }
}
