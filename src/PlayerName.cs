/*
 * Hides the linked text's renderer on Awake, so the name starts invisible.
 */
using UnityEngine;

public class PlayerName : MonoBehaviour {

  public CCText text;
  
  private void Awake() {
    text.GetComponent<Renderer>().enabled = false;
  }
}
