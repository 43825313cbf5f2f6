/*
 * Holds Inspector references to a player's ball transform and renderer.
 */
using UnityEngine;

public class PlayerDescriptor : MonoBehaviour {
  
  public Transform ballTransform;
  public Renderer ballRenderer;
}
