/*
 * Plays a one second backboard flash on every score event: the renderer appears, its colour blends
 * from a dark hex tone toward black along colorAnimationCurve while the object grows from its
 * start scale to 1.8 times, then it hides.
 */
using System.Collections;
using UnityEngine;

public class BackboardScoreEffect : MonoBehaviour
{
	public AnimationCurve colorAnimationCurve;
		
	Vector3 startScale;
	
	void OnEnable()
	{
		CourtManager.scoreEvent += scoreEvent;
	}
	
	void OnDisable()
	{
		CourtManager.scoreEvent -= scoreEvent;
	}
	
	void Awake()
	{
		startScale = transform.localScale;
		
		GetComponent<Renderer>().enabled = false;
	}
	
	void scoreEvent(Player player, Ball ball, int points, ShotType shotType)
	{
		// Started by name; a second score while the effect runs starts it over.
		StopCoroutine("EffectHelper");
		StartCoroutine("EffectHelper");
	}

	IEnumerator EffectHelper()
	{
		float timer  = 0.0f;
		float length = 1.0f;
		
		GetComponent<Renderer>().enabled = true;
		
		while ( timer < length )
		{
			// Color.Lerp clamps its factor, so any curve value above about 0.77 gives full black;
			// curve 0.5 gives a factor of 0.65.
			GetComponent<Renderer>().material.color = Color.Lerp(Colorx.Hex("351406"), Color.black, colorAnimationCurve.Evaluate(timer / length) * 1.3f);
			
			transform.localScale = Vector3.Lerp(startScale, startScale * 1.8f, timer / length);
			
			timer += Time.deltaTime;
			
			yield return null;
		}
		
		GetComponent<Renderer>().enabled = false;
	}
}
