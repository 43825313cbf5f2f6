/*
 * Spins the object each frame about the world axes, treating rotation as degrees per second and
 * scaling it by the frame time.
 */
using UnityEngine;

public class MC_AutoRotate : MonoBehaviour {
    public Vector3 rotation;

    private void Update() {
        transform.Rotate(rotation * Time.deltaTime, Space.World);
    }
}
