/*
 * Each frame, aims this player's animator look-at target at the main player's head; the animator
 * is fetched on enable.
 */
using UnityEngine;

public class FreeThrowBot : MonoBehaviour 
{
	Player player;
	Animator animator;
	
	void OnEnable() 
	{
		player = GetComponent<Player>();
		animator = player.animator;
	}
	
	void Update() 
	{
		Player mainPlayer = SingletonScript<PlayerManager>.i.MainPlayer;
		animator.SetLookAtPosition(mainPlayer.HeadPosition());
	}
}
