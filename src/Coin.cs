/*
 * Runs a coin that launches with a random velocity, drops until it reaches height 3, then freezes
 * there and plays an impact sound. Each frame it keeps a flat shadow under it whose scale and
 * alpha follow its height. It destroys itself after 10 seconds or when the game manager raises a
 * new-game or end-game event.
 */
using UnityEngine;
using System.Collections;

public class Coin : MonoBehaviour {
	public Transform coinObject, shadowTransform;

	public int worth = 5;
	public AudioCrumb collectCrumb;

	public AudioClip[] impactClips;

	public Material[] valueMaterials;


	void OnEnable () {
		GameManager.newGameEvent += newGameEvent;
		GameManager.endGameEvent += endGameEvent;
	}

	void OnDisable () {
		GameManager.newGameEvent -= newGameEvent;
		GameManager.endGameEvent -= endGameEvent;
	}

	void Start () {
		GetComponent<Rigidbody>().isKinematic = false;
		// The launch is random: x from -10 to -2, y from 8 to 14 and z from -6 to 6.
		GetComponent<Rigidbody>().velocity = new Vector3(Random.Range(-10.0f,-2.0f),Random.Range(8f,14f),Random.Range(-6f,6f));
		GetComponent<Collider>().isTrigger = true;

		StartCoroutine(AutoHide(10.0f));
	}

	IEnumerator AutoHide (float time) {
		yield return new WaitForSeconds(time);
		Destroy(gameObject);
	}

	public void SetValue (int val) {
		worth = val;
		// The material below is chosen from val, not from the doubled worth, so SetValue(1) with
		// doubling on gives worth 2 but still material 0.
		if (SingletonScript<CurrencyManager>.i.DoubleCoins) {
			worth = val*2;
		}

		if (val == 1) {
			coinObject.GetComponent<Renderer>().material = valueMaterials[0];
		} else {
			coinObject.GetComponent<Renderer>().material = valueMaterials[1];
		}
	}

	void Update () {
		if (!GetComponent<Rigidbody>().isKinematic) {
			// Landing is a height test rather than a collision. The first frame below 3 makes the
			// body kinematic, which stops this branch from running again.
			if (transform.position.y < 3.0f) {
				GetComponent<Rigidbody>().isKinematic = true;
				transform.position = new Vector3(transform.position.x,3.0f,transform.position.z);
				SingletonScript<AudioManager>.i.PlayClipAtPosition(impactClips[Random.Range(0,impactClips.Length)], transform.position, 1f, Random.Range(0.8f,1.1f));
			}
		}

		// heightDepth is 0 at y 0 and 1 at y 12, so a resting coin at y 3 gives 0.25. The shadow
		// alpha falls from 1 toward 0.5 as the coin rises.
		float heightDepth = Mathf.Clamp01(Mathf.InverseLerp(0,12.0f,transform.position.y));
		shadowTransform.localScale = Vector3x.Berp(Vector3.one*0.12f, Vector3.one*0.6f, heightDepth);
		shadowTransform.position = new Vector3(transform.position.x,0.1f,transform.position.z);
		shadowTransform.rotation = Quaternion.LookRotation(Vector3.up);
		shadowTransform.GetComponent<Renderer>().material.color = Color.Lerp(Color.white, new Color(1,1,1,0.5f), Mathf.InverseLerp(0,12.0f,transform.position.y));
	}

	void newGameEvent (GameType gameType, bool firstGame) {
		Destroy(gameObject);
	}

	void endGameEvent (EndGameType endGameType, int levelNum) {
		Destroy(gameObject);
	}
}
