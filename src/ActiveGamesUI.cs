/*
 * On start, shows the UIButton component attached to the same object.
 */
using UnityEngine;

public class ActiveGamesUI : MonoBehaviour 
{
	public CCText text;
	
	void Start() 
	{
		GetComponent<UIButton>().Show();
	}
}
