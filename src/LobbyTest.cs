/*
 * Every variationTime seconds of scaled time, raises the "Idle Random" Animator bool and picks a
 * whole-number "Randomizer" from 0 to 4. Both parameters are pushed to the animator every frame.
 */
using UnityEngine;

public class LobbyTest : MonoBehaviour {

    public float varTimer;
    public float variationTime = 10;
    private bool idleVariation;
    private float randomizer;
    private Animator animator;
    

    void Start () {
        animator = gameObject.GetComponent<Animator>();
    }
    void Update () {
        varTimer += Time.deltaTime;
        if (varTimer >= variationTime) {
            idleVariation = true;                           
            randomizer = Mathf.RoundToInt(Random.Range(0.0f, 4.0f));            
            varTimer = 0;
        }
            animator.SetBool("Idle Random", idleVariation);
            animator.SetFloat("Randomizer", randomizer);

        // The bool stays true only until the timer passes 0.1 seconds, giving a short pulse.
        if (varTimer > 0.1f) {
            idleVariation = false;
        }
    }

}
