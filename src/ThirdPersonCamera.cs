/*
 * On each physics step, eases the camera's position and forward direction toward standardPos by
 * the fraction Time.deltaTime times smooth.
 */
using UnityEngine;

public class ThirdPersonCamera : MonoBehaviour
{

    public Transform standardPos;
    public Transform lookAtPos;

    public float smooth = 3f;

    // Use this for initialization
    void Start()
    {

    }

    void FixedUpdate()
    {
        //position
        transform.position = Vector3.Lerp(transform.position, standardPos.position, Time.deltaTime * smooth);
        // With smooth 3 and a 0.02 s step, each tick closes 6% of the remaining gap.
        transform.forward = Vector3.Lerp(transform.forward, standardPos.forward, Time.deltaTime * smooth);
    }
}
