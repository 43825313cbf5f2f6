using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A single on-screen label that follows a player eight units overhead, showing a fixed first line
/// and the player's name. Show restarts the hide timer. After length seconds the fadeOut transforms
/// fade over 0.4 seconds, the effect components turn off just before that fade ends, and the screen
/// hides.
/// </summary>
public class FloatingPlayerName: UIScreen {
	static FloatingPlayerName s_Instance = null;
	public static FloatingPlayerName i {
		get {
			// Falls back to a scene search when OnEnable has not yet set the instance; if none is
			// found, the error is only logged and null is returned.
			if (s_Instance == null) {
				s_Instance = (FloatingPlayerName) FindObjectOfType(typeof(FloatingPlayerName));
				if (s_Instance == null)
					Debug.Log ("Error: There needs to be exactly one FloatingPlayerName in the scene.");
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
	public Transform[] fadeOut;
	public MonoBehaviour[] componentEffects;
	
	Player followingPlayer;
	void Start()
	{
		foreach( MonoBehaviour mono in componentEffects )
		{
			mono.enabled=false;
		}
	}
	void Update() 
	{
		if( !Visible || followingPlayer==null)return;
		transform.position=followingPlayer.transform.position+Vector3.up*8;
	}
	public void Show(Player p,float length)
	{
		followingPlayer=p;
		textLine1.Text="Player 1";
		textLine2.Text=p.playerName;
		BerpIn.BerpInTransform(textLine1.transform,.4f,.8f);
		base.Show();
		foreach( MonoBehaviour mono in componentEffects )
		{
			mono.enabled=true;
		}		
		StopCoroutine("HideHelper");
		// Started by name with its argument so the StopCoroutine above can cancel a pending hide.
		StartCoroutine("HideHelper",length);
	}
	IEnumerator HideHelper(float length)
	{
		yield return new WaitForSeconds(length);
		foreach( Transform trans in fadeOut )
		{
			FadeOut.FadeOutTransform(trans,.4f);
		}
		yield return new WaitForSeconds(.4f-.02f);
		foreach( MonoBehaviour mono in componentEffects )
		{
			mono.enabled=false;
		}
		Hide();
	}
}
