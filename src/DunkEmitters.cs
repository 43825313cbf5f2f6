/*
 * Plays every assigned particle system on Show and stops them all two seconds after the latest
 * Show. Awake stops them first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DunkEmitters : SingletonScript<DunkEmitters>
{
	public ParticleSystem[] systems;
	
	void  Awake()
	{
		Hide();
	}
	public void Show()
	{
		foreach( ParticleSystem system in systems )
		{
			system.Play();
		}
		// A second Show within two seconds starts the hide timer over.
		StopCoroutine("HideHelper");
		// Started by name so the name-based StopCoroutine above can cancel it.
		StartCoroutine("HideHelper");
	}
	IEnumerator HideHelper(){
		yield return new WaitForSeconds(2);
		Hide();
	}
	public void Hide()
	{
		foreach( ParticleSystem system in systems )
		{
			system.Stop();
		}
	}
}
