/*
 * Shatters and restores a backboard: GlassPiece holds a fragment's local pose, Awake stores one
 * per fragment name, Break hides the simple backboard and flings the fragments, and Rebuild, run
 * after waitForDestroy or before a repeated Break, puts each fragment back at its stored pose and
 * hides it. broken keeps Rebuild from acting on an intact board.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GlassPiece
{
	public Vector3    position;
	public Quaternion rotation;

	public GlassPiece(Vector3 p, Quaternion r)
	{
		position = p;
		rotation = r;
	}
}

public class BackboardGlass : MonoBehaviour
{		
	public Transform   parentTransform;
	
	public List<Transform> fragments;
	
	bool broken = false;
	
	public bool Broken
	{
		get
		{ 
			return broken;
		}
	}
	
	public float waitForDestroy       = 2.0f;
	public float explosiveForce       = 350.0f;
	
	public AudioCrumb breakCrumb;
	
	public Transform       simpleBackboard;
	
	public ParticleSystem  breakParticles;
	
	Dictionary<string, GlassPiece> glassPiecesDict;
	
	void Awake()
	{		
		glassPiecesDict = new Dictionary<string, GlassPiece>();
		
		foreach(var t in fragments)
		{
			// Keyed by name, so fragments sharing a name share the last stored pose.
			glassPiecesDict[t.name] = new GlassPiece(t.localPosition, t.localRotation);
		}
	}
	
	public void Break()
	{		
		// A break during a break first stops the pending rebuild and restores the glass, so each
		// break starts from intact.
		if ( broken )
		{
			StopAllCoroutines();
			Rebuild();
		}
			
		simpleBackboard.SetVisibility(false);
		
		StartCoroutine("BreakObject");
		
		breakCrumb.Play();
	}
	
	IEnumerator BreakObject()
	{
		broken = true;
		
		Rigidbody childRigidbody = null;
		
		foreach (var child in fragments)
		{			
			childRigidbody = child.GetComponent<Rigidbody>();
			
			child.gameObject.SetActive(true);
			
			// Random.Range(0,4) returns 0 to 3, so three in four edge pieces stay kinematic and
			// attached; the rest detach and fly.
			if ( child.name.Contains("Edge") && Random.Range(0,4) != 0 )
			{
				childRigidbody.isKinematic = true;
			}
			else
			{
				child.parent = null;
				
				childRigidbody.isKinematic = false;
				// Forward and up pushes fall between half and full explosiveForce, sideways
				// between minus and plus it; with 350, forward is 175 to 350.
				childRigidbody.AddForce(transform.forward  * Random.Range(explosiveForce * 0.5f,  explosiveForce) + 
										transform.right    * Random.Range(-explosiveForce, explosiveForce) + 
										transform.up       * Random.Range(explosiveForce * 0.5f,  explosiveForce));
				childRigidbody.AddTorque(Random.Range(-explosiveForce, explosiveForce), 
										Random.Range(-explosiveForce, explosiveForce), 
										Random.Range(-explosiveForce, explosiveForce));
			}
		}
		
		yield return new WaitForSeconds(waitForDestroy);
		
		Rebuild();
	}
	
	public void Rebuild()
	{
		if ( !broken ) return;
		
		foreach (var child in fragments)
		{
			// Fragments detached by BreakObject are reparented first so the stored local pose
			// applies, and their motion is cleared before they are hidden.
			child.transform.parent        = parentTransform;
			child.transform.localScale    = Vector3.one;
			
			child.transform.localPosition = glassPiecesDict[child.name].position;
			child.transform.localRotation = glassPiecesDict[child.name].rotation;
			
			child.GetComponent<Rigidbody>().isKinematic = false;
			child.GetComponent<Rigidbody>().velocity = Vector3.zero;
			child.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
			
			child.gameObject.SetActive(false);
		}
		
		simpleBackboard.SetVisibility(true);
		
		broken = false;
	}
}
