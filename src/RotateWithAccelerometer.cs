/*
 * Turns this object between two reference rotations following the device's sideways tilt.
 */
using UnityEngine;

public class RotateWithAccelerometer : MonoBehaviour {
  
  public Transform leftRot;
  public Transform rightRot;

  private float tiltBlend;
  
  private void Update() {
    float ax = Input.acceleration.x;
    // InverseLerp clamps x from -0.4..0.4 to 0..1, so a level device gives 0.5; Lerp eases toward
    // it.
    tiltBlend = Mathf.Lerp(tiltBlend, Mathf.InverseLerp(-0.4f, 0.4f, ax), Time.deltaTime * 4.0f);
    transform.rotation = Quaternion.Slerp(leftRot.rotation, rightRot.rotation, tiltBlend);
  }
}
