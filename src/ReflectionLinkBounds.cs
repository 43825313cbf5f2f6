/*
 * Tracks the game objects currently inside this object's trigger. An object is added on trigger
 * enter and removed on trigger exit.
 */
using UnityEngine;
using System.Collections.Generic;

public class ReflectionLinkBounds : MonoBehaviour {
		
	public Bounds m_LinkBounds;
	
	protected List<GameObject> m_Intersecting = new List<GameObject>();
	
	void OnTriggerEnter(Collider collider)
	{
		if(collider && collider.gameObject)
		{
			// The Contains check stores each object once, so a repeated enter without an exit
			// makes no duplicate entry.
			if(!m_Intersecting.Contains(collider.gameObject))
				m_Intersecting.Add(collider.gameObject);
		}
	}
	
	void OnTriggerExit(Collider collider)
	{
		if(collider && collider.gameObject)
		{
			if(m_Intersecting.Contains(collider.gameObject))
				m_Intersecting.Remove(collider.gameObject);
		}
	}
}
