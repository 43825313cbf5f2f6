/*
 * A single label that follows a player eight units overhead and shows a shot count, such as "5
 * Shots". Each Show restarts a fixed five-second timer. When it runs out, the children fade over
 * 0.4 seconds and the screen hides.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FloatingStreak : UIScreen {
	static FloatingStreak s_Instance = null;
	public static FloatingStreak i {
		get {
			if (s_Instance == null) {
				s_Instance = (FloatingStreak) FindObjectOfType(typeof(FloatingStreak));
				if (s_Instance == null)
					Debug.Log ("Error: There needs to be exactly one FloatingStreak in the scene.");
			}
			return s_Instance;
		}
	}
	void OnDisable() {
		s_Instance=null;
	}
	void OnEnable() {
		s_Instance=this;
	}
	public CCText textLine1;
	public CCText textLine2;
	
	Player followingPlayer;
	void Update() 
	{
		if( !Visible || followingPlayer==null)return;
		transform.position=followingPlayer.transform.position+Vector3.up*8;
	}
	public void Show(Player p,int shots)
	{
		followingPlayer=p;
		textLine1.Text=shots.ToString()+" Shots";
		base.Show();
		// Name-based stop and start, so a repeated Show replaces the pending hide rather than
		// adding another.
		StopCoroutine("HideHelper");
		StartCoroutine("HideHelper");
	}
	IEnumerator HideHelper()
	{
		yield return new WaitForSeconds(5);
		FadeOut.FadeOutChildren(transform,.4f,0);
		yield return new WaitForSeconds(.4f-.02f);
		Hide();
	}
}
