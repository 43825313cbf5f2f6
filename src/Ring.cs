/*
 * Destroys the ring's whole game object when Score is called.
 */
using UnityEngine;

public class Ring : MonoBehaviour {

  public void Score() {
    Destroy(gameObject);
  }
}
