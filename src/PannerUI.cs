/*
 * A UI button that drags the camera view named "Customize View" while it is pressed. The offset
 * comes from the input's movement since the press began, passed through the UI camera's view
 * matrix and scaled by -0.02. It is applied relative to the view's position recorded at Start.
 */
using UnityEngine;

public class PannerUI : UIButton {
  Vector3 inputStartPos;
  
  float postClickMovement;
  
  Transform cameraViewTransform;
  Vector3 cameraStartPos;

  void Awake() {
    Show();
  }
  
  void Start() {
    raycastCamera = GameObject.FindWithTag("UICamera").GetComponent<Camera>();
    cameraViewTransform = Court.current.CameraView("Customize View");
    cameraStartPos = cameraViewTransform.position;
  }
  
  void Update() {
    if (clicking) {
      // Only the y component survives, so the drag moves the view up or down only.
      Vector3 newPos = raycastCamera.worldToCameraMatrix.MultiplyPoint(Inputx.InputPosition() - inputStartPos) * -0.02f;
      newPos.x = newPos.z = 0;
      cameraViewTransform.position = cameraStartPos + new Vector3(newPos.x, newPos.y, 0);
      postClickMovement += Mathf.Abs(newPos.x);
    }
  }
  
  public override void InputDown(RaycastHit hitDetails) {
    // Ignores a second press while one is in progress, so the drag's start position isn't reset
    // mid-drag.
    if (clicking) return;

    base.InputDown();
    inputStartPos = Inputx.InputPosition();
    postClickMovement = 0;
  }

  public override void InputUp(bool finished) {
    base.InputUp(finished);
  }
}
