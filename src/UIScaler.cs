/*
 * Awake removes the component at once, so it has no effect in play.
 */
using UnityEngine;

public class UIScaler:MonoBehaviour
{
	void Awake()
	{	
		Destroy(this);
	}
}
