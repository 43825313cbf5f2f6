/*
 * Opens a fixed store listing URL through Application.OpenURL when ButtonPressed runs.
 */
using UnityEngine;

public class RateUsButton : MonoBehaviour {
  
  private void ButtonPressed() {
    Application.OpenURL("https://play.google.com/store/apps/details?id=com.lansazo.jamcity");
  }
}
