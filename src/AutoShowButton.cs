/*
 * Button that, on Start, raycasts through the MainCamera-tagged camera and shows itself at once.
 */
using UnityEngine;

public class AutoShowButton:UIButton
{
	void Start ()
	{
		raycastCamera = GameObject.FindWithTag("MainCamera").GetComponent<Camera>();
		Show();
	}
    
}
