/*
 * Makes Escape click the attached UIButton while it accepts input and is visible; polling stays
 * off until ShowButton enables it.
 */
using UnityEngine;

public class BackButton : MonoBehaviour
{
	private UIButton button;



	void Awake()
	{
		button = GetComponent<UIButton>();
		enabled = false;
	}
	
	private void ShowButton()
	{
		enabled = true;
	}
	
	private void HideButton()
	{
		enabled = false;
	}
	
	void Update()
	{
		if (button.AcceptsInput && button.Visible && Input.GetKeyDown("escape"))
		{
			button.ForceClick();
		}
	}
}
