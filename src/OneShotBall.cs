/*
 * Removes a thrown, non-pickupable ball shortly after it either hits the ground or passes a named
 * scoring trigger. The first of those outcomes is latched and later contacts are ignored. The ball
 * is despawned once 0.3 s have elapsed since that outcome.
 */
using UnityEngine;

public class OneShotBall : MonoBehaviour {
	
	public float colliderRadius = 0.038f;

	private const float scoredTimeToDeath = 0.3f;
	private const float missedTimeToDeath = 0.3f;
	private bool hasBeenScored;
	private bool hasHitGround;
	private float timer;

	private Ball ball;
	private float timeToDeath;

	
	void Start () {
		ball = GetComponent<Ball>();
		ball.CanPickUp = false;
	}
	
	/// <summary>
	/// Clears both outcomes and the timer so the ball is tracked again from scratch.
	/// </summary>
	public void Reset () {
		hasBeenScored = false;
		hasHitGround = false;
		timer = 0;
	}
	
	void Update () {
		if (hasHitGround || hasBeenScored) {
			timer += Time.deltaTime;
			if (timer > timeToDeath) {
				SingletonScript<BallManager>.i.DespawnBall(ball);
			}
		}
	}
	
	void OnCollisionEnter (Collision collision) {
		if (hasHitGround || hasBeenScored) { return; }

		// Only colliders on layer 10 count as a ground hit.
		if (collision.collider.gameObject.layer == 10) {
			hasHitGround = true;
			timeToDeath = missedTimeToDeath;
		}
	}

	void OnTriggerEnter (Collider collider) {
		if (hasHitGround || hasBeenScored) { return; }
		
		// Scoring requires both layer 12 and this exact object name.
		if (collider.gameObject.layer == 12 && collider.gameObject.name == "Ball Trigger 2") {
			hasBeenScored = true;
			timeToDeath = scoredTimeToDeath;
		}
	}
}
