/*
 * Runs a cone obstacle that plays an appear clip and then falls over 0.9 seconds to y 0.15 along
 * fallCurve, redrawing its shadow each frame. If moves is set, it then slides back and forth along
 * its right axis. Touching the player layer pushes a player and may stun them. Die stops the
 * movement and turns off collisions. It then fades the cone out while lifting it 1 unit over 0.52
 * seconds, and destroys it.
 */
using UnityEngine;
using System.Collections;

public class Cone : MonoBehaviour {
	public Transform shadowTransform;

	public AudioClip appearClip;
	public AudioClip[] impactClips, playerImpactClips;
	public AnimationCurve fallCurve;
	public bool moves;

	Rangef collisionSoundRamp = new Rangef(2,20);

	void Start () {
		SingletonScript<AudioManager>.i.PlayClipAtPosition(appearClip, transform.position, 1f, Random.Range(0.9f,1.0f));
		StartCoroutine(FallHelper());
	}

	IEnumerator FallHelper () {
		float timer = 0;
		float length = 0.9f;

		Vector3 startPos = transform.position;
		Vector3 targetPos = new Vector3(transform.position.x,0.15f,transform.position.z);

		while (timer < length) {
			transform.position = Vector3.Lerp(startPos, targetPos, fallCurve.Evaluate(timer/length));

			UpdateShadow();

			timer += Time.deltaTime;
			yield return null;
		}

		transform.position = targetPos;
		UpdateShadow();

		if (moves) {
			// MoveHelper is started by name so that DieHelper can end it with
			// StopCoroutine("MoveHelper"). Unity's string form of StopCoroutine only stops
			// coroutines that were started by name.
			StartCoroutine("MoveHelper");
		}
	}

	IEnumerator MoveHelper () {
		Vector3 startPos = transform.position;
		// The far end is fixed once, 6 to 12 units along the right axis, so every cycle runs
		// between the same two points.
		Vector3 endPos = transform.position + transform.right*Random.Range(6f,12f);
		for (;;) {
			float timer = 0;
			// This length is drawn once per round trip and shared by both legs, so out and back
			// take the same time, between 0.8 and 1 second.
			float length = Random.Range(0.8f,1f);
			while (timer < length) {
				transform.position = Vector3x.Hermite(startPos, endPos, timer/length);
				timer += Time.deltaTime;
				yield return null;
			}

			timer = 0;
			while (timer < length) {
				transform.position = Vector3x.Hermite(endPos, startPos, timer/length);
				timer += Time.deltaTime;
				yield return null;
			}
		}
	}

	void UpdateShadow () {
		float heightDepth = Mathf.Clamp01(Mathf.InverseLerp(0.0f,12.0f,transform.position.y));
		shadowTransform.localScale = Vector3x.Berp(Vector3.one*1.2f, Vector3.one*2.0f, heightDepth);
		shadowTransform.position = new Vector3(transform.position.x,0.1f,transform.position.z);
		shadowTransform.rotation = Quaternion.LookRotation(Vector3.up)*Quaternion.AngleAxis(90.0f, Vector3.right);
		shadowTransform.GetComponent<Renderer>().material.color = Color.Lerp(Color.white, new Color(1,1,1,0.5f), Mathf.InverseLerp(0.0f,12.0f,transform.position.y));
	}

	void OnTriggerEnter (Collider trig) {
		if (trig.gameObject.layer == 8) { // Player
			Player player = SingletonScript<CourtManager>.i.PushPlayer(transform.position);
			if (player != null) {
				// When ManageNetworkPlayer returns false, PushPlayer has already run but no stun
				// is applied.
				if (!player.ManageNetworkPlayer()) {
					return;
				}
				
				player.Stun(transform.position);
			}
		}
	}

	public void Die () {
		StartCoroutine(DieHelper());
	}

	IEnumerator DieHelper () {
		float timer = 0;
		float length = 0.52f;
		// Collisions are turned off first so a dying cone cannot push or stun a player during the
		// fade.
		GetComponent<Rigidbody>().detectCollisions = false;
		StopCoroutine("MoveHelper");

		Vector3 startPos = transform.position;
		Vector3 endPos = transform.position + Vector3.up*1.0f;
		Color shadowStartCol = shadowTransform.GetComponent<Renderer>().material.color;

		while (timer < length) {
			GetComponent<Renderer>().material.color = new Color(1,1,1,(1-(timer/length)));
			transform.position = Vector3.Lerp(startPos, endPos, timer/length);

			UpdateShadow();
			// This overrides the colour that UpdateShadow just set: the shadow fades from its
			// starting colour to transparent white along with the cone.
			shadowTransform.GetComponent<Renderer>().material.color = Color.Lerp(shadowStartCol, Colorx.transparentWhite, timer/length);

			timer += Time.deltaTime;
			yield return null;
		}

		Destroy(gameObject);
	}
}
