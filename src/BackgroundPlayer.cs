/*
 * Disables the Player component on enable, then at start sets idle 101, disables the character
 * controller, and destroys the object at quality levels 0 and 1.
 */
using UnityEngine;

public class BackgroundPlayer : MonoBehaviour
{
	Player player;
	
	void OnEnable()
	{
		player = GetComponent<Player>();
		
		Color c = new Color(0.35f, 0.35f, 0.35f, 1.0f);
		
		player.enabled = false;   
	}
	
	void Start()
	{		
		player.playerAnimator.SetIdle(101);
	
		player.characterController.enabled = false;
		
		if ( QualitySettings.GetQualityLevel() <= 1 )
		{
			Destroy(gameObject);
		}
	}
}
