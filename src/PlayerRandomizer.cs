/*
 * While the shared static win flag is set, each frame sends the Randomizer parameter a random
 * integer below clipNumber - 1.
 */
using UnityEngine;

public class PlayerRandomizer : MonoBehaviour 
{
	Animator animController;
	public int clipNumber;
	
	int randomizer;
	
	static bool win;
	
	void Update() 
	{ 
		if(win) 
		{
			// Integer Range excludes its maximum, so clipNumber 4 yields 0, 1 or 2.
			randomizer = Random.Range(0, clipNumber - 1);
			animController.SetFloat("Randomizer", randomizer);
		}
	}
}
