/*
 * Opens a fixed store page URL when ButtonPressed runs.
 */
using UnityEngine;

public class HighwayRiderButton : MonoBehaviour {
  void ButtonPressed() {
    Application.OpenURL("https://play.google.com/store/apps/details?id=com.lansazo.highwayrider&hl=en");
  }
}
