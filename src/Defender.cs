/*
 * Keeps this defender between the main player and the right basket and drives its stance blend. A
 * move event places it through SetTargets, and a ball hand-off turns defending on so FixedUpdate
 * eases "Defender Dir" toward the attacker's value. A pre-shot event stops that and plays the
 * block animation.
 */
using UnityEngine;

public class Defender : MonoBehaviour {
	public Player player;
	Player defendingPlayer;
	Basket defendingBasket;
	bool defending;
	float playerDistance=4.5f;
	float playerBallStance=.5f;
	
	void OnEnable()
	{
		GameManager.movePlayerEvent+=movePlayerEvent;
		GameManager.givePlayerBallEvent+=givePlayerBallEvent;
		Player.preShootEvent+=preShootEvent;
	}
	void OnDisable()
	{
		GameManager.movePlayerEvent-=movePlayerEvent;
		GameManager.givePlayerBallEvent-=givePlayerBallEvent;
		Player.preShootEvent-=preShootEvent;
	}
	
	void Awake()
	{
	}
	// Use this for initialization
	void Start () {
		player.GetComponentInChildren<MultipartCharacter>().Setup();
		player.playerAnimator.animator.Play("Defender Blend Tree");
		player.playerAnimator.animator.SetFloat("Defender Dir",.5f);
	}
	void movePlayerEvent(Player p)
	{
		// The event's player is not used; the targets are always the main player and the right
		// basket.
		SetTargets(SingletonScript<PlayerManager>.i.MainPlayer,SingletonScript<CourtManager>.i.RightBasket);
	}
	void givePlayerBallEvent(Player p,Ball b)
	{
		defending=true;
	}
	void FixedUpdate()
	{
		if(!defending)return;
		
		// Moves at most Time.deltaTime per step, about one unit per second. defendingPlayer must
		// already be set by SetTargets before a ball is given.
		playerBallStance=Mathf.MoveTowards(playerBallStance,defendingPlayer.playerAnimator.animator.GetFloat("Defender Dir 0"),Time.deltaTime);
		player.playerAnimator.animator.SetFloat("Defender Dir",playerBallStance);
	}
	public void SetTargets(Player p,Basket b)
	{
		defendingPlayer=p;
		defendingBasket=b;
		Vector3 vec=(defendingBasket.BallTargetPosition()-defendingPlayer.transform.position).normalized;
		transform.position=defendingPlayer.transform.position+vec*playerDistance;
		// With the basket target 3 up and 10 ahead, the 4.5 step ends about 4.31 ahead once y is
		// zeroed, so the horizontal gap shrinks when the target sits higher.
		transform.position=new Vector3(transform.position.x,0,transform.position.z);
		player.FacePosition(defendingPlayer.transform.position);
	}
	void preShootEvent(Player p,Ball b,ShotType st)
	{
		defending=false;
		player.playerAnimator.animator.Play("Defender Block Good");
	}
}
