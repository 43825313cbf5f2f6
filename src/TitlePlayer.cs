/*
 * Plays idle motions on the Player on the same object. After 1.4 seconds it cross-fades to Idle
 * and starts dribbling. From then on, every 5 to 12 seconds, it has an even chance of playing a
 * random idle animation.
 */
using UnityEngine;
using System.Collections;

public class TitlePlayer : MonoBehaviour {
	Player player;
	PlayerAnimator playerAnimator;
	public int idleAnimation = 1;

	public Player Player { get { return player; } }
	public PlayerAnimator PlayerAnimator { get { return playerAnimator; } }

	void OnEnable () {
		player = GetComponent<Player>();
		playerAnimator = player.playerAnimator;
	}

	void Start () {
		StartCoroutine(IdleHelper());
	}

	IEnumerator IdleHelper () {
		yield return new WaitForSeconds(1.4f);
		// The cross-fade to Idle is on animator layer 5, starting from normalized time 0.
		player.playerAnimator.animator.CrossFade("Idle", 0.05f, 5, 0);
		player.PlayDribbleAnimation();
		yield return new WaitForSeconds(1.0f);
		for (;;) {
			yield return new WaitForSeconds(Random.Range(5.0f,12.0f));
			if (Random.Range(0,2) == 0) {
				player.playerAnimator.animator.CrossFade("Idle", 0.05f, 5, 0);
				player.PlayRandomIdleAnimation();
			}
		}
	}
}
