/*
 * Drives a shot power meter built from two parts, both using 0-to-1 values. A header bar shows the
 * current power through its alpha texture offset, and a target arrow marks the ideal power. Each
 * time a player is given the ball, the target is chosen from their distance to the basket plus
 * random jitter, and the bar is reset to empty; a new game and Show also reset it. SetSize tints
 * the bar from white toward red as power strays from the target. SetTarget eases the arrow to its
 * new height over 0.4 seconds.
 */
using UnityEngine;
using System.Collections;

public class PowerUI : SingletonScript<PowerUI> {
  public GameObject headerBar, headerBarBlurred;

  public Transform targetTransform;

  public Transform startHeaderBarTransform;

  Material headerBarMat;
  Material headerBarBlurredMat;

  /// <summary>
  /// Bounds passed to Rangef.Lerp: arrow local y from 0.127 to 0.5, and bar texture offset from
  /// 0.49 down to 0.015.
  /// </summary>
  Rangef targetArrowYRange = new Rangef(0.127f, 0.5f);
  Rangef headerBarRange = new Rangef(0.49f, 0.015f);

  float currentSize;
  public float CurrentSize {
    get { return currentSize; }
  }

  float targetPos;
  public float TargetPos {
    get { return targetPos; }
  }

  bool visible;
  public bool Visible {
    get { return visible; }
  }
  
  MeshFilter barMeshFilter;
  /// <summary>
  /// The mesh's original vertices, plus a working copy that CurveMesh overwrites on each call.
  /// </summary>
  Vector3[] barMeshStartVertices, barMeshModifiedVertices;

  void OnDisable() {
    GameManager.newGameEvent -= newGameEvent;
    CourtManager.shootEvent -= shootEvent;
    GameManager.givePlayerBallEvent -= givePlayerBallEvent;
  }

  void OnEnable() {
    GameManager.newGameEvent += newGameEvent;
    CourtManager.shootEvent += shootEvent;
    GameManager.givePlayerBallEvent += givePlayerBallEvent;
  }

  void Awake() {
    // Renderer.material gives this bar its own material instance, so offset and colour changes
    // don't affect other objects sharing the material.
    headerBarMat = headerBar.GetComponent<Renderer>().material;

    barMeshFilter = headerBar.GetComponent<MeshFilter>();
    barMeshStartVertices = barMeshFilter.mesh.vertices;
    barMeshModifiedVertices = barMeshFilter.mesh.vertices;

    SetSize(0,0);
  }

  /// <summary>
  /// Editor context-menu action that sets the size and the target to the same random value, for
  /// trying the meter by hand.
  /// </summary>
  [ContextMenu("Random Value")] void RandomValue() {
    float t = Random.Range(0f,1f);
    SetSize(t, 0);
    SetTarget(t);
  }

  void newGameEvent(GameType gameType, bool firstGame) {
    SetSize(0, 0);
  }

  void givePlayerBallEvent(Player player, Ball b){
     float dist = Vector3.Distance(player.transform.position, player.TargetBasket.transform.position);
     // At 29 units the inverse lerp gives 0.5, so the base is 0.625, and the ±0.15 jitter then
     // gives 0.475 to 0.775. Distances under 8 or over 50 clamp the base to 0.45 or 0.8.
     float t = Mathf.Lerp(0.45f, 0.8f, Mathf.InverseLerp(8f, 50f, dist)) + Random.Range(-0.15f, 0.15f);     

     // The tutorial always uses a fixed target of 0.7.
     if( Tutorial.i.Visible ){
        t = 0.7f;
     }
     SetTarget( t );
     SetSize(0, 0 );
  }

  public void SetTarget(float t) {
    StartCoroutine(SetTargetHelper(t));
  }

  IEnumerator SetTargetHelper(float t) {
    float timer = 0;
    float length = 0.4f;
    
    // targetPos changes at once, so TargetPos and SetSize's tint use the new target while the
    // arrow is still moving.
    float startPos = targetPos;
    targetPos = t;

    while (timer < length) {
      targetTransform.localPosition = new Vector3(targetTransform.localPosition.x, targetArrowYRange.Lerp(Mathfx.Berp(startPos, targetPos, timer/length)), targetTransform.localPosition.z);
      timer += Time.deltaTime;
      yield return null;
    }
    // Snaps to the exact end height, since the loop's last step stays below length.
    targetTransform.localPosition = new Vector3(targetTransform.localPosition.x, targetArrowYRange.Lerp(targetPos), targetTransform.localPosition.z);
  }

  void shootEvent(Player player, Ball ball, ShotType shotType) {

  }

  public void SetSize(float alpha, float offset) {

    headerBarMat.SetTextureOffset("_AlphaTex", new Vector2(headerBarRange.Lerp(alpha), 0f));
    currentSize = alpha;

    // With a target of 0.7 and a size of 0.45, t is 0.5, giving a colour halfway to light red. A
    // gap of 0.5 or more is fully tinted, because Mathf.Lerp clamps t to 1.
    float t = Mathf.Lerp(0, 1, Mathf.Abs(targetPos-currentSize)*2f);
    headerBarMat.color = Color.Lerp(Color.white, new Color(1, 0.45f, 0.45f), t);
  }

  /// <summary>
  /// Bends the bar sideways. Each vertex shifts by offsetVal*0.8 along world x, scaled by the
  /// square of its world height above startHeaderBarTransform in units of 0.25. For example, a
  /// vertex 0.5 above moves four times the offset.
  /// </summary>
  void CurveMesh(float alpha, float offsetVal){

      Mesh mesh = barMeshFilter.mesh;

      float r = 0.25f;
      Vector3 offset = Vector3.right * offsetVal * 0.8f;
      Vector3 startPos = startHeaderBarTransform.position;

    for (int i=0; i<barMeshModifiedVertices.Length; i++) {
      Vector3 vertex = headerBar.transform.TransformPoint(barMeshStartVertices[i]);
      Vector3 localVertex = barMeshStartVertices[i];

      float dist = (vertex.y - startPos.y)/r;
         localVertex += headerBar.transform.InverseTransformDirection(offset) * dist * dist;
        
        barMeshModifiedVertices[i] = localVertex;
    }
    mesh.vertices = barMeshModifiedVertices;
  
  }

  public void Show() {
    Utilityx.SetVisibility(transform, true);
    visible = true;
    // Showing the meter resets the bar to empty.
    SetSize(0, 0);
  }

  public void Hide() {
    Utilityx.SetVisibility(transform, false);
    visible = false;
  }
}
