/*
 * A short-lived floor trigger that gives the main player a dunk boost while the player stands
 * inside it. It lives four seconds after Start, or until the player inside starts dunking. On
 * time-out it clears that player's DunkPower. Dying fades and scales the mesh out before
 * destroying the object, and the alive flag makes Die run once and stops the triggers from acting
 * after death.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DunkSpot : MonoBehaviour
{
	public Renderer mesh;
	public Spinner spinner;
	
	public Color outsideColor;
	public Color insideColor;	
	
	public AudioClip appearClip;
	public AudioClip bonusAppearClip;
	public AudioClip activeClip;
	
	Vector3 startScale;
	bool alive;
	Player playerInside;
	
	void Awake()
	{
		alive=false;
		startScale=transform.localScale;
		transform.position=new Vector3(transform.position.x,0.02f,transform.position.z);
		BerpIn.BerpInTransform(mesh.transform,0.5f,0.001f);
		RotateIn.RotateInTransform(mesh.transform,0.4f,new Vector3(0,0,40) );
	}
	IEnumerator Start()
	{
		Show();
		yield return new WaitForSeconds(4);
		if( playerInside!=null )
		{
			playerInside.DunkPower=0;
		}
		Die();
	}
	void Update()
	{
		if( playerInside==null )return;
		if( playerInside.IsDunking() )
		{
			// The dunking player keeps DunkPower here; only the time-out path in Start resets it.
			Die();
		}
	}
	public void Show()
	{
		mesh.material.color=outsideColor;
		spinner.enabled=false;
		SingletonScript<AudioManager>.i.PlayClipAtPosition(appearClip,transform.position,1,Random.Range(0.9f,1));
		alive=true;
	}
	void OnTriggerEnter( Collider collider )
	{
		if( !alive )return;
		if( collider.gameObject.layer!=8 )return; // Player
		Player collidingPlayer=collider.GetComponent<Player>();
		// Other players on layer 8 are ignored; only the main player gets DunkPower set to 1 and
		// becomes playerInside.
		if( collidingPlayer!=null && SingletonScript<PlayerManager>.i.MainPlayer==collidingPlayer)
		{
			SingletonScript<AudioManager>.i.PlayClipAtPosition(activeClip,transform.position,1,Random.Range(0.9f,1));
			collidingPlayer.DunkPower=1;
			playerInside=collidingPlayer;
		}
	}
	void OnTriggerExit( Collider collider )
	{
		if( !alive )return;
		if( collider.gameObject.layer!=8 )return; // Player
		Player collidingPlayer=collider.GetComponent<Player>();
		// Only the tracked player leaving clears the boost, so any other collider exiting has no
		// effect.
		if( collidingPlayer!=null && collidingPlayer==playerInside )
		{
			collidingPlayer.DunkPower=0;
			playerInside=null;
		}
	}
	void Die( bool immediately=false )
	{
		if( !alive )return;
		alive=false;
		if( immediately )
		{
			Destroy(gameObject);
			return;
		}
		StartCoroutine("ScoreHelper");
	}
	IEnumerator ScoreHelper()
	{
		Color startColor=mesh.material.color;
		FadeColor.FadeTransform(mesh.transform,.4f,startColor,new Color(0,0,0,0) );
		ScaleOut.ScaleOutTransform(mesh.transform,.5f,2);
		yield return new WaitForSeconds(.4f);
		Destroy(gameObject);
	}
}
