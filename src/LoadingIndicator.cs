/*
 * Keeps its object across scene loads and exposes a read-only visibility flag.
 */
using UnityEngine;

public class LoadingIndicator : MonoBehaviour {
	private bool visible;
	
	public bool Visible
	{
		get
		{
			return visible;
		}
	}
	
	private void Awake()
	{
		DontDestroyOnLoad(this);
	}
}
