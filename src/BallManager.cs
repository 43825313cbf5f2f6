using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds the ball types and a pool of ball instances. A spawned ball is active and has been sent
/// OnSpawned; a despawned one has been sent OnDespawned and switched off until it is reused for
/// another ball of its type.
/// </summary>
public class BallManager : SingletonScript<BallManager>
{
	/// <summary>
	/// Raised for each ball as it is despawned.
	/// </summary>
	public static event System.Action<Ball> onDespawnBall;
	
	/// <summary>
	/// One prefab per ball type; the first is the base ball.
	/// </summary>
	public Ball[] ballPrefabs;
	public Texture2D[] powerUpIcons;
	public AudioClip[] bounceClips;
	public AudioClip[] rimClips;
	public AudioClip[] backboardClips;
	public AudioClip blazeClip;
	/// <summary>
	/// Scales the shot speed by the flat distance to the basket.
	/// </summary>
	public AnimationCurve modifyShootingStrength;
	
	/// <summary>
	/// The object of the ball created last, whose mesh the players' hands copy; null until one is
	/// created or when it has been destroyed.
	/// </summary>
	public GameObject myBall;
	
	private List<Ball> balls = new List<Ball>();
	
	/// <summary>
	/// Every pooled ball, despawned ones included.
	/// </summary>
	public List<Ball> Balls
	{
		get
		{
			balls.RemoveAll(b => b == null);
			return balls;
		}
	}
	
	/// <summary>
	/// The ball created last.
	/// </summary>
	public Ball MainBall
	{
		get { return myBall != null ? myBall.GetComponent<Ball>() : null; }
	}
	
	/// <summary>
	/// The prefab of the ball type with this id. An unknown id, such as the 0 that the ball rack
	/// and the ball machine ask for, gives the base ball.
	/// </summary>
	public Ball BallForID(int id)
	{
		foreach (Ball ball in ballPrefabs)
		{
			if (ball.id == id)
			{
				return ball;
			}
		}
		
		return ballPrefabs[0];
	}
	
	/// <summary>
	/// Spawns a ball of the type at pos, reusing a despawned one of that type when the pool has one.
	/// </summary>
	public Ball CreateBall(Vector3 pos, int id)
	{
		Ball prefab = BallForID(id);
		Ball ball = null;
		
		foreach (Ball b in Balls)
		{
			if (!b.gameObject.activeSelf && b.id == prefab.id)
			{
				ball = b;
				break;
			}
		}
		
		if (ball == null)
		{
			ball = (Ball)Instantiate(prefab, pos, prefab.transform.rotation);
			balls.Add(ball);
		}
		else
		{
			ball.transform.position = pos;
			ball.gameObject.SetActive(true);
		}
		
		ball.SendMessage("OnSpawned", SendMessageOptions.DontRequireReceiver);
		myBall = ball.gameObject;
		return ball;
	}
	
	/// <summary>
	/// Does nothing for a ball that is already despawned.
	/// </summary>
	public void DespawnBall(Ball ball)
	{
		if (ball == null || !ball.gameObject.activeSelf)
		{
			return;
		}
		
		ball.SendMessage("OnDespawned", SendMessageOptions.DontRequireReceiver);
		
		if (onDespawnBall != null)
		{
			onDespawnBall(ball);
		}
		
		ball.gameObject.SetActive(false);
	}
	
	public void DespawnBalls()
	{
		foreach (Ball ball in Balls.ToArray())
		{
			DespawnBall(ball);
		}
	}
	
	/// <summary>
	/// Spawned balls, whatever they are doing.
	/// </summary>
	public int ActiveBallCount()
	{
		int count = 0;
		
		foreach (Ball ball in Balls)
		{
			if (ball.gameObject.activeSelf)
			{
				count++;
			}
		}
		
		return count;
	}
	
	/// <summary>
	/// True while any spawned ball is in the air on a shot.
	/// </summary>
	public bool ShootingBall()
	{
		foreach (Ball ball in Balls)
		{
			if (ball.gameObject.activeSelf && ball.IsShooting())
			{
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Lets the ball pass through the basket's rim and backboard, or makes it hit them again. The
	/// basket's triggers are left alone, so scoring still counts. With no court loaded there is no
	/// basket and nothing to change.
	/// </summary>
	public void IgnoreBasketCollisions(Ball ball, Basket basket, bool ignore)
	{
		if (basket == null)
		{
			return;
		}
		
		foreach (Collider c in basket.GetComponentsInChildren<Collider>(true))
		{
			if (!c.isTrigger)
			{
				Physics.IgnoreCollision(ball.SphereCollider, c, ignore);
			}
		}
	}
}
