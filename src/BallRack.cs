/*
 * Manages a rack of balls placed at the child slots of `balls`, which are sorted by name into a
 * fixed fill order. Fill despawns the current balls and creates up to the requested count at the
 * slots. Each new ball rides its slot for one second while the rack drops into place and rocks,
 * then returns to its own parent. GiveBall hands the first listed ball to a player while the game
 * is on. The shadow is detached in Awake, pinned to ground height in LateUpdate, shown and hidden
 * with the component, and destroyed with the rack.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BallRack : MonoBehaviour
{
	/// <summary>
	/// Slot transforms in name order; their count is MaxBalls.
	/// </summary>
	private List<Transform> ballTransformList = new List<Transform>();

	public Transform balls;

	public Transform glowRing;
	public Transform shadowTransform;

	public AudioClip[] fillClips;

	/// <summary>
	/// Balls now on the rack, in slot order; its count is VisibleBalls and entry 0 is the next ball
	/// given out.
	/// </summary>
	private List<Ball> ballList = new List<Ball>();

	public int VisibleBalls
	{
		get { return ballList.Count; }
	}

	public int MaxBalls
	{
		get { return ballTransformList.Count; }
	}

	void Awake()
	{
		// The shadow is detached so the rack's drop and rock do not carry it, which is why
		// OnDestroy has to destroy it separately.
		shadowTransform.parent = null;
		foreach (Transform t in balls)
		{
			ballTransformList.Add(t);
		}

		// string.CompareTo compares by culture character by character, so "Ball 10" sorts before
		// "Ball 2" and fills earlier.
		ballTransformList.Sort
		(
			delegate(Transform a, Transform b)
			{
				return a.name.CompareTo(b.name);
			}
		);
	}

	void OnEnable()
	{
		if( shadowTransform )
		{
			shadowTransform.gameObject.SetActive(true);
		}
	}

	void OnDisable()
	{
		if( shadowTransform )
		{
			shadowTransform.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// A count of -1 fills every slot, and a count above MaxBalls is capped by the loop. A count of
	/// 0 still clears the rack and plays the fill sound.
	/// </summary>
	public void Fill(int ballCount = -1)
	{
		if (ballCount == -1)
		{
			ballCount = MaxBalls;
		}
		Clear();
		SingletonScript<AudioManager>.i.PlayClipAtPosition(fillClips[UnityEngine.Random.Range(0, fillClips.Length)], transform.position,
		                                                   1.0f, UnityEngine.Random.Range(0.9f, 1.0f));
		for (int i = 0; i < ballTransformList.Count && i < ballCount; i++)
		{
			Ball b = SingletonScript<BallManager>.i.CreateBall(ballTransformList[i].transform.position, 0);
			// The ball is parented to its slot for one second, long enough to cover the 0.2 second
			// drop and the bounces, and then goes back to the parent it had.
			StartCoroutine(FollowHelper(b.transform, b.transform.parent, ballTransformList[i], 1));
			b.PutOnRack();
			ballList.Add(b);
		}

		StartCoroutine(AnimateIn());
		StartCoroutine(RotateIn() );
	}

	IEnumerator FollowHelper(Transform trans, Transform parent, Transform tempParent, float time)
	{
		trans.parent = tempParent;
		yield return new WaitForSeconds(time);
		trans.parent = parent;
	}

	IEnumerator AnimateIn()
	{
		float timer = 0.0f;
		float length = 0.2f;

		// The rack starts one unit above its place and moves down over 0.2 seconds. The loop stops
		// with the timer just short of the end, so the last line snaps the rack into place.
		Vector3 startPos = transform.position + Vector3.up*1.0f;
		Vector3 endPos = transform.position;
		while (timer < length)
		{
			transform.position = Vector3.Lerp(startPos, endPos, timer/length);
			timer += Time.deltaTime;
			yield return null;
		}
		transform.position = endPos;

		foreach(Transform trans in ballTransformList)
		{
			// Each slot then gets its own bounce, with a random length of 0.1 to 0.22 and a random
			// upward offset of 0.2 to 0.5.
			BounceIn.BounceInTransform(trans, UnityEngine.Random.Range(0.1f, 0.22f), Vector3.up * UnityEngine.Random.Range(0.2f, 0.5f));
		}
	}

	IEnumerator RotateIn()
	{
		// The 0.16 second delay starts the rock near the end of the 0.2 second drop. It begins
		// tilted 2 degrees around z and returns along Mathfx.Bounce.
		yield return new WaitForSeconds(0.16f);
		float timer = 0.0f;
		float length = 0.2f;

		Quaternion startRot = Quaternion.Euler(0, 0, 2) * transform.rotation;
		Quaternion endRot = transform.rotation;
		while (timer < length)
		{
			transform.rotation = Quaternion.Slerp(startRot, endRot, Mathfx.Bounce(0, 1, timer/length));
			timer += Time.deltaTime;
			yield return null;
		}
		transform.rotation = endRot;
	}

	void LateUpdate()
	{
		//position shadow correctly
		if( shadowTransform )
		{
			// Only the height is forced, to 0.01, and x and z are kept. Running in LateUpdate
			// applies this after the frame's Update calls.
			shadowTransform.position = new Vector3(shadowTransform.position.x, 0.01f, shadowTransform.position.z);
		}
	}

	public void GiveBall(Player p)
	{
		// Nothing is given while the game is off or the rack is empty.
		if (!CourtManager.i.GameOn)
		{
			return;
		}

		if( ballList.Count == 0 )
		{
			return;
		}

		Ball rackBall = ballList[0];

		// A despawned ball can still sit in the list as a destroyed reference, so it is checked
		// before use and dropped from the list.
		if( rackBall == null )
		{
			Debug.Log("rackBall is null, odd");
			ballList.RemoveAt(0);
			return;
		}
	
		rackBall.GrabFromRack(p);
		// The ball leaves the list only after it is handed over, so the next call takes the next
		// slot's ball.
		ballList.Remove(rackBall);
	}

	/// <summary>
	/// Positions are gathered in list order, so the index Mathfx returns maps straight back into
	/// ballList. The -1 result gives null.
	/// </summary>
	Ball FindClosestBall(Vector3 pos)
	{
		List<Vector3> ballPositions = new List<Vector3>();

		foreach(Ball ball in ballList)
		{
			ballPositions.Add(ball.transform.position);
		}

		int closestPointInd = Mathfx.FindClosestPoint(pos, ballPositions.ToArray() );

		if( closestPointInd == -1 )
		{
			return null;
		}
		else
		{
			return ballList[closestPointInd];
		}
	}

	/// <summary>
	/// Refills every slot two seconds after it starts.
	/// </summary>
	IEnumerator RefillHelper()
	{
		yield return new WaitForSeconds(2.0f);

		Fill(-1);
		Debug.Log("Auto refilling rack");
	}

	/// <summary>
	/// Every listed ball is despawned through BallManager before the list is emptied, so Fill never
	/// leaves old balls behind.
	/// </summary>
	public void Clear()
	{
		for (int i = 0; i < ballList.Count; i++)
		{
			Ball ball = ballList[i];
			SingletonScript<BallManager>.i.DespawnBall(ball);
		}

		ballList.Clear();

	}

	void OnDestroy()
	{
		// Clear needs BallManager, which may already be gone while the scene is torn down.
		if (SingletonScript<BallManager>.Exists())
		{
			Clear();
		}

		if( shadowTransform )
		{
			Destroy(shadowTransform.gameObject);
		}
	}
}
