/*
 * Shows an "on fire" banner that slides in from the right, with a blurred backing whose ColorFader
 * runs only while the banner is up. Show does nothing while the banner is already visible, while
 * the player is dunking, or when GameManager reports the last ball was shot. A miss from
 * CourtManager fades the banner and its blur out over half a second, then hides it after 1.2
 * seconds of unscaled time.
 */
using UnityEngine;
using System.Collections;


public class OnFireUI : SingletonScript<OnFireUI> {
  public CCText textMesh;
  public ColorFader blurFader;
  public Renderer blurRenderer;
  
  bool visible;
  /// <summary>
  /// World position recorded in Awake. It is used as the base for each show, so repeated shows
  /// don't drift.
  /// </summary>
  Vector3 startPos;
  
  public bool Visible {
    get { return visible; }
  }
  
  void OnEnable() {
    CourtManager.missEvent += missEvent;
  }

  void OnDisable() {
    CourtManager.missEvent -= missEvent;
  }

  void Awake() {
    blurFader.enabled = false;
    startPos = transform.position;
  }

  public void Show(Player p, int multiplier) {
    if (visible || p.IsDunking() || GameManager.i.ShotLastBall) return;
    
    Utilityx.SetColor(transform, Color.white);
    Utilityx.SetVisibility(transform, true);
    
    blurFader.enabled = true;
    
    visible = true;
    
    // Places the banner 0.08 units lower while the first objective panel is visible.
    if (GameUI.i.objectiveUIs[0].Visible) {
      transform.position = startPos + Vector3.up * -0.08f ;
    } else {
      transform.position = startPos;
    }
    
    SlideIn.SlideInTransform(transform, 0.55f, Vector3.right * 0.3f);
  }
  
  void missEvent(Player player, Ball ball, int points, ShotType shotType) {
    if (visible) {
      Hide(false);
    }
  }

  public void Hide(bool immediately=true) {
    if (immediately) {
      Utilityx.SetVisibility(transform, false);
      visible = false;
    } else {
      StartCoroutine("HideHelper");
    }
  }

  /// <summary>
  /// visible stays true until the fade finishes, so Show is refused while the banner is fading out.
  /// </summary>
  IEnumerator HideHelper() {

    blurFader.enabled = false;
    FadeColor.FadeChildren(transform, 0.5f, Color.white, Colorx.transparentWhite, 0);
    FadeColor.FadeTransform(blurRenderer.transform, 0.5f, blurRenderer.material.color, Colorx.transparentBlack);
    
    float timer = 0;
    float length = 1.2f;
    while (timer < length) {
      // Unscaled time keeps the hide on schedule during slow motion or a zero time scale.
      timer += Time.unscaledDeltaTime;
      yield return null;
    }

    Utilityx.SetVisibility(transform, false);
    visible = false;
  }
}
