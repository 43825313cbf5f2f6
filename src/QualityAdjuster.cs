/*
 * Exposes two Inspector colors named for high and medium quality.
 */
using UnityEngine;

public class QualityAdjuster : MonoBehaviour {

  public Color highQualityColor;
  public Color medQualityColor;
  
  private void OnDisable() {
  }
  
  private void OnEnable() {
  }
  
}
