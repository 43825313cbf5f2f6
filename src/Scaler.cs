/*
 * Pulses this object's scale forever between scaleRange.min and scaleRange.max times its starting
 * scale.
 */
using UnityEngine;
using System.Collections;

public class Scaler : MonoBehaviour {
  
  public Rangef scaleRange = new Rangef(1, 1.1f);
  public float speed = 1.0f;
  
  public EasingType easeType;
  public bool easeIn;
  public bool easeOut;
  private Vector3 startScale;
  
  private void Awake() {
    startScale = transform.localScale;
  }
  
  private void OnDisable() {
  }
  
  private void OnScaleChange() {
  }
  
  private void Start() {
    Animate();
  }
  
  public void Animate() {
    StartCoroutine(AnimateHelper());
  }
  
  private IEnumerator AnimateHelper() {
    while (true) {
      // PingPong runs 0 to 1 and back every 2/speed seconds, which is 2 s at speed 1; the eased
      // value sets the point within scaleRange.
      transform.localScale = startScale * Mathf.Lerp(scaleRange.min, scaleRange.max, Ease(Mathf.PingPong(Time.timeSinceLevelLoad * speed, 1.0f), easeType, easeIn, easeOut));
      yield return null;
    }
  }
  
  private float Ease(float time, EasingType ease, bool easeIn, bool easeOut) {
    float t = 0;
    if (easeIn && easeOut) {
      t = Easing.EaseInOut(time, ease);
    }
    else if (easeIn) {
      t = Easing.EaseIn(time, ease);
    }
    else if (easeOut) {
      t = Easing.EaseOut(time, ease);
    }
    else {
      // With neither easeIn nor easeOut the factor is 0, so the scale stays at startScale times
      // scaleRange.min.
      Debug.Log("error, not a valid easing type!");
    }
    return t;
  }
}
