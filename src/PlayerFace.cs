/*
 * Cycles a player's facial expression through PlayerAnimator.SetFace. PlayAnimations shows the
 * default face, switches to idle after 1 s, waits 2 s, then loops forever: it picks happy 70% of
 * the time and angry otherwise, with 3–8 s pauses. BeAngry and BeHappy interrupt with one
 * expression, then restart the cycle. Each expression also sets Animator layer 3's weight.
 */
using UnityEngine;
using System.Collections;

public class PlayerFace : MonoBehaviour 
{
	public Player player;
	
	public void PlayAnimations() 
	{
		// Stops the running cycle or a Be helper, so only one sequence drives the face.
		StopAllCoroutines();
		
		// Facedef
		player.playerAnimator.SetFace(0);
		StartCoroutine(ExpressionHelper());
	}
	
	private IEnumerator ExpressionHelper() 
	{
		// Facedef is default.
		yield return new WaitForSeconds(1f);
		
		// Facialidle
		player.playerAnimator.SetFace(4);
		
		yield return new WaitForSeconds(2f);
		
		while(true) 
		{
			// Integer Range excludes 100, so values 0–69, 70 of the 100, choose happy.
			int random = Random.Range(0, 100);
			if(random < 70) // Happy
			{
				// Waiting on the nested coroutine keeps the pause from starting until the face has
				// returned to idle.
				yield return StartCoroutine(HappyHelper());
			}
			else // Angry
			{
				yield return StartCoroutine(AngryHelper());
			}
			
			yield return new WaitForSeconds(Random.Range(3f, 8f));
		}
	}
	
	private IEnumerator TiredHelper() 
	{
		// Facetired
		player.playerAnimator.SetFace(5);
		player.playerAnimator.animator.SetLayerWeight(3, 0.6f);
		
		yield return new WaitForSeconds(Random.Range(1f, 2f));
		
		player.playerAnimator.SetFace(4); // Facialidle
	}
	
	private IEnumerator HappyHelper() 
	{
		// Faceclaphappy
		player.playerAnimator.SetFace(3);
		player.playerAnimator.animator.SetLayerWeight(3, 0.4f);
		
		yield return new WaitForSeconds(Random.Range(1f, 3f));
		
		player.playerAnimator.SetFace(4); // Facialidle
	}
	
	private IEnumerator AngryHelper() 
	{
		// Faceangry
		player.playerAnimator.SetFace(1);
		player.playerAnimator.animator.SetLayerWeight(3, 0.6f);
		
		yield return new WaitForSeconds(Random.Range(1f, 3f));
		
		player.playerAnimator.SetFace(4); // Facialidle
	}
	
	public void BeAngry() 
	{
		// This interrupts the cycle even mid-expression; the helper restarts it afterwards.
		StopAllCoroutines();
		StartCoroutine(BeAngryHelper());
	}
	
	private IEnumerator BeAngryHelper() 
	{
		// Faceangry
		player.playerAnimator.SetFace(1);
		player.playerAnimator.animator.SetLayerWeight(3, 0.6f);
		
		yield return new WaitForSeconds(Random.Range(1f, 3f));
		
		player.playerAnimator.SetFace(0); // Facedef
		// Returns to the regular cycle, which again shows the default face for 1 s first.
		StartCoroutine(ExpressionHelper());
	}
	
	public void BeHappy() 
	{
		StopAllCoroutines();
		StartCoroutine(BeHappyHelper());
	}
	
	private IEnumerator BeHappyHelper() 
	{
		// Faceclaphappy
		player.playerAnimator.SetFace(3);
		player.playerAnimator.animator.SetLayerWeight(3, 0.4f);
		
		// The happy reaction lasts 3–5 s, longer than the 1–3 s happy face in the cycle.
		yield return new WaitForSeconds(Random.Range(3f, 5f));
		
		player.playerAnimator.SetFace(0); // Facedef
		StartCoroutine(ExpressionHelper());
	}
}
