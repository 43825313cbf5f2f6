/*
 * Gives scene code one shared AccessoryManager. It is found with FindObjectOfType on first access
 * and then cached, and OnDisable clears the cache so that a later access searches the scene again.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class AccessoryManager : MonoBehaviour {
	// Singleton logic
	private static AccessoryManager _instance = null;
	
	public static AccessoryManager instance 
	{
	    get 
		{
	        if (_instance == null) 
			{
	            _instance = FindObjectOfType(typeof(AccessoryManager)) as AccessoryManager;
				
	            // A failed search is only logged, so callers still receive null.
	            if (_instance == null)
				{
	                Debug.Log("Could not locate an AccessoryManager object.  You have to have exactly one AccessoryManager in the scene.");
				}
	        }
	        
	        return _instance;
	    }
	}
	
	void OnDisable() 
	{
	    _instance = null;
	}
	// End Singleton logic
}
