/*
 * Plays the pre-round countdown. Countdown restores the panel, shows it, slides it down into place
 * and starts ShowHelper, which shows "Get Ready" and then "Go!" with sounds, fades and fire
 * particles. The static countingDown flag is true only while the two lines run, and the panel
 * hides two seconds after they finish.
 */
using UnityEngine;
using System.Collections;

public class CountdownUI : UIScreen
{
	public CCText text;
	public ParticleSystem particles;
	public Transform fireParticlesTransform;
	public static bool countingDown;
	public AudioCrumb signalCrumb;
	public AudioCrumb gameStartCrumb;
	public AnimationCurve slideInCurve;
	
	private Vector3 startPos;
	private Vector3 startScale;

	private static CountdownUI s_Instance = null;
	public static CountdownUI i
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof(CountdownUI)) as CountdownUI;
				if (s_Instance == null)
					Debug.Log("Error: There needs to be exactly one CountdownUI in the scene.");
			}
			
			return s_Instance;
		}
	}

	void OnDisable()
	{
		s_Instance = null;
	}
	
	void OnEnable()
	{
		s_Instance = this;
	}

	public override void Awake()
	{
		startPos = transform.position;
		startScale = text.transform.localScale;
		particles.Stop();
	}
	
	public void Countdown()
	{		
		// Restores the resting position and text scale saved in Awake before each run.
		transform.position = startPos;
		text.transform.localScale = startScale;

		Show();
		StartCoroutine(SlideInTransform(transform, .3f, Vector3.up * .08f));
		StartCoroutine("ShowHelper");
	}

	private IEnumerator ShowHelper()
	{
		string[] lines = new string[] { "Get Ready", "Go!" };
		Color startColor = new Color(1, 1, 1, .8f);

		countingDown = true;
		particles.Play();
		
		for (int lineIndex = 0; lineIndex < lines.Length; lineIndex++)
		{
			text.Text = lines[lineIndex];
			text.transform.localScale = startScale;
			
			text.transform.GetComponent<Renderer>().material.color = startColor;
			// Fire width follows text length: "Get Ready" (9 chars) maps to 1 and gives 7.2, while
			// "Go!" (3 chars) maps to 0 and gives 3.
			fireParticlesTransform.localScale = new Vector3(Mathf.Lerp(3, 7.2f, Mathf.InverseLerp(3, 9, lines[lineIndex].Length)), 32, 32);

			if (lineIndex == 0)
				signalCrumb.Play();
			else
				gameStartCrumb.Play();
				
			// Each line stays for 0.5s, then starts a 0.25s fade and waits 0.5s more, so
			// countingDown stays set for about 2s in all.
			yield return new WaitForSeconds(.5f);
			FadeColor.FadeTransform(text.transform, .25f, startColor, new Color(1, 1, 1, 0f));

			if (lineIndex == lines.Length - 1)
				particles.Stop();

			yield return new WaitForSeconds(.5f);
		}
		countingDown = false;
		yield return new WaitForSeconds(2);
		
		Hide();
	}
	
	private IEnumerator SlideInTransform(Transform t, float length, Vector3 startOffset)
	{
		float timer = 0;
		Vector3 startPosition = t.localPosition;
		Vector3 targetPos = startPosition + startOffset;

		// Starts at the offset position and eases back to the original along slideInCurve, using
		// unscaled time.
		while (timer < length)
		{
			Vector3 newPos = Vector3.Lerp(
				targetPos,
				startPosition,
				slideInCurve.Evaluate(timer / length)
			);
			
			t.localPosition = newPos;
			
			timer += Time.unscaledDeltaTime;
			
			yield return null;
		}
	}
}
