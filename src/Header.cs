/*
 * Header is a UI screen kept as a scene singleton. The static accessor i returns the instance
 * registered in OnEnable, or else searches the scene and logs an error when none is found. Show
 * runs the base show and then starts a coroutine that drops the header into place with a bounce
 * over 1.5 seconds, waits 0.2 seconds, then eases its z rotation over one second.
 */
using UnityEngine;
using System.Collections;

public class Header : UIScreen
{

  static Header s_Instance = null;
  public static Header i {
    get {
      if (s_Instance == null) {
        s_Instance = FindObjectOfType(typeof(Header)) as Header;
        if (s_Instance == null)
          Debug.Log("Error: There needs to be exactly one Header in the scene.");
      }
  
      return s_Instance;
    }
  }

  public override void Awake()
  {
    base.Awake();
  }
  
  void OnEnable() {
    s_Instance = this;
  }

  /// <summary>
  /// Clearing the instance on disable makes i search the scene again the next time it is read.
  /// </summary>
  void OnDisable() {
    s_Instance = null;
  }
  
  public override void Show()
  {
    base.Show();
    StartCoroutine(ShowHelper());
  }

  IEnumerator ShowHelper()
  {
    
    float timer = 0;
    float length = 1.5f;
    
    // Starts one unit above the rest position, and x and z stay fixed, so only the height bounces.
    Vector3 startPos = transform.localPosition + Vector3.up * 1f;
    Vector3 endPos = transform.localPosition;
    while (timer < length)
    {  
      transform.localPosition = new Vector3( startPos.x, Mathfx.Bounce(startPos.y, endPos.y, timer/length), startPos.z );
      
      timer += Time.deltaTime;
      yield return null;
    }
    
    // Snaps to the exact rest position, since the last frame's timer/length stays below 1.
    transform.localPosition = endPos;
    
    yield return new WaitForSeconds(0.2f);

    length = 1f;
    timer = 0;
    while (timer < length)
    {  
      transform.localRotation = Quaternion.Euler(0, 0, Mathfx.Berp(0f, 1.2f, timer/length));
      
      timer += Time.deltaTime;
      yield return null;
    }

  }
}
