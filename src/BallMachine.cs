/*
 * Aims a launcher and fires balls once the court reports that the game is on. After that it
 * repeats a cycle every four seconds: turn the fire transform over one second to a random aim
 * between the top and bottom rotations, then create a ball at the shoot transform and play a
 * random fire sound. The end-game event is subscribed while the component is enabled and destroys
 * the whole object, which also stops the firing loop.
 */
using UnityEngine;
using System.Collections;

public class BallMachine : MonoBehaviour
{
	public Transform fireTransform;
	public Transform shootTransform;

	public Transform topTransform;
	public Transform bottomTransform;

	public Transform ballsTransform;

	public AudioClip[] fireClips;

	void OnEnable()
	{
		GameManager.endGameEvent += endGameEvent;
	}

	void OnDisable()
	{
		GameManager.endGameEvent -= endGameEvent;
	}

	void Start()
	{
		StartCoroutine(FireHelper());
	}

	IEnumerator FireHelper()
	{
		while(!CourtManager.i.GameOn)
		{
			yield return null;
		}

		while(true)
		{
			yield return new WaitForSeconds(4.0f);

			// Waiting on the nested coroutine makes Fire run only after the turn is done, so each
			// ball leaves from the new aim.
			yield return StartCoroutine(RotateHelper());
			Fire();
		}

	}

	IEnumerator RotateHelper()
	{
		float timer = 0.0f;
		float length = 1.0f;

		Quaternion startRot = fireTransform.rotation;
		// A random fraction in 0 to 1 picks a rotation between the two limits; for example 0.5
		// aims halfway between top and bottom.
		Quaternion targetRot = Quaternion.Slerp(topTransform.rotation, bottomTransform.rotation, UnityEngine.Random.Range(0.0f, 1.0f));

		while(timer < length)
		{
			fireTransform.rotation = Quaternion.Slerp(startRot, targetRot, Mathfx.Hermite(0.0f, 1.0f, timer/length));
			timer += Time.deltaTime;
			yield return null;
		}
	}

	private void Fire()
	{
		// fireClips must hold at least one clip, because the integer Random.Range excludes its
		// upper bound and indexes from 0 to Length minus 1.
		SingletonScript<BallManager>.i.CreateBall(shootTransform.position, 0);
		SingletonScript<AudioManager>.i.PlayClipAtPosition(fireClips[UnityEngine.Random.Range(0, fireClips.Length)], transform.position,
		                                                   1.0f, UnityEngine.Random.Range(0.8f, 1.1f));
	}

	void endGameEvent(EndGameType endGameType, int levelNum)
	{
		Destroy(gameObject);
	}

}
