/*
 * Displays the current score multiplier as text such as "3x". Setting Multiplier to 2 or more
 * shows it with a pop-in, and setting it back to 1 fades it out and hides it.
 */
using UnityEngine;
using System.Collections;

public class MultiplierUI : SingletonScript<MultiplierUI> {
  public CCText textMesh;
  
  bool visible;
  
  int multiplier = 1;
  public int Multiplier {
    get { return multiplier; }
    set {
      multiplier = value;
    
      // A value of 1 while hidden, or any value below 1, changes nothing on screen.
      if (multiplier == 1 && visible) {
        StartCoroutine("HideHelper");
      } else if (multiplier >= 2) {
        Show();
        textMesh.Text = multiplier.ToString() + "x";
      }
    }
  }

  public void Show() {
    visible = true;
    
    // Show marks the display visible even at 1x, but only makes it appear and animate above 1x.
    if (multiplier > 1) {
      Utilityx.SetVisibility(transform, true);
      BerpIn.BerpInTransform(transform, 0.3f, 0.01f);
    }
  }

  public void Hide() {
    Utilityx.SetVisibility(transform, false);
    visible = false;
  }

  IEnumerator HideHelper() {
    if (!visible) yield break;

    FadeOut.FadeOutChildren(transform, 0.3f, 0.2f);

    yield return new WaitForSeconds(0.3f);
    Hide();
  }
}
