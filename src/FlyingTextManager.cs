using UnityEngine;
using System.Collections.Generic;

public class FlyingTextManager : SingletonScript<FlyingTextManager>
{
	public FlyingText flyingTextPrefab;
	public FlyingText beatLevelTextPrefab;
	
	public AudioClip showRegularClip;
	public AudioClip doublePointClip;
	public AudioClip collectCoinClip;
	public AudioClip showScoreClip;
	
	private FlyingText beatLevelText;
	
	private bool showMissHints;
	
	private List<FlyingText> spawnPool = new List<FlyingText>();
	
	public bool ShowMissHints
	{
		get
		{
			return showMissHints;	
		}
	}
	
	void Awake()
	{
		//if we get saved as true
		showMissHints = PlayerPrefs.GetInt("MissHints", 1) == 1;
		
		// Five pooled texts are created up front; a sixth request while all are active gets null.
		for(int i=0; i<5; i++)
		{
			FlyingText t = Instantiate(flyingTextPrefab) as FlyingText;
			t.transform.parent = transform;
			t.gameObject.SetActive(false);
			spawnPool.Add(t);
		}
		
		
		// The beat-level text is a single separate object, so a new call restarts it even if it is
		// still showing.
		beatLevelText = Instantiate(beatLevelTextPrefab) as FlyingText;
		beatLevelText.transform.parent = transform;
		beatLevelText.gameObject.SetActive(false);
	}
	
	public void SetMissHints(bool v)
	{
		showMissHints = v;
		PlayerPrefs.SetInt("MissHints", v ? 1 : 0);
	}
	
	/// <summary>
	/// Creates the flying text for score
	/// </summary>
	/// <returns>The text.</returns>
	/// <param name="player">Player.</param>
	/// <param name="points">Points.</param>
	private FlyingText CreateText(Player player, int points, string header)
	{
		Basket b = player.TargetBasket;
		
		FlyingText ft = GetText();
		
		// Pool exhausted; the score text is skipped and callers must accept null.
		if(ft == null)
		{
			return null;
		}
		
		// Starts three units below the scorer before Spawn and Animate run, then is moved to 0.2
		// below; the first position is what Spawn sees.
		ft.transform.position = b.scoreCollider.transform.position + Vector3.up * -3.0f;
		ft.transform.rotation = flyingTextPrefab.transform.rotation;
		ft.gameObject.SetActive(true);
		
		ft.Spawn();
		
		ft.showClip = showScoreClip;
		ft.text.Text = points.ToString("n0") + "pts";
		ft.text2.Text = header;
		ft.isPowerup = false;
		ft.shouldFly = false;
		
		ft.transform.position = b.scoreCollider.transform.position + Vector3.up * -0.2f;
		
		ft.Animate();
	
		return ft;
	}
	
	/// <summary>
	/// Use this one for the Player.OnBeatLevel() function
	/// </summary>
	/// <returns>The text.</returns>
	/// <param name="basket">Basket.</param>
	/// <param name="message">Message.</param>
	public FlyingText CreateBeatLevelText(Basket basket, string message)
	{
		FlyingText ft = beatLevelText;
		
		if(ft == null)
		{
			return null;
		}
		
		ft.transform.position = basket.scoreCollider.transform.position + Vector3.up * -3.0f;
		ft.transform.rotation = flyingTextPrefab.transform.rotation;
		ft.gameObject.SetActive(true);
		// A message still animating has its animation stopped, so it cannot despawn the new one.
		ft.StopAllCoroutines();
		
		ft.Spawn();
		
		ft.showClip = showScoreClip;
		ft.text.Text = message;
		ft.text2.Text = string.Empty;
		ft.isPowerup = false;
		ft.shouldFly = false;
		
		ft.transform.position = basket.scoreCollider.transform.position + Vector3.up * -0.2f;
		
		ft.Animate();
		
		SingletonScript<AudioManager>.i.PlayClip(ft.flyClip, 1f, 1f);
		
		return ft;
	
	}
	
	/// <summary>
	/// Gets a new flying text gameobject from a pool
	/// </summary>
	private FlyingText GetText()
	{
		foreach(FlyingText ft in spawnPool)
		{
			if(!ft.gameObject.activeSelf)
			{
				return ft;
			}
		}
		
		Debug.Log("No FlyingText pool objects available!");
		return null;
	}
	
	/// <summary>
	/// Despawn the specified flyingtext.
	/// </summary>
	/// <param name="ft">Ft.</param>
	public void Despawn(FlyingText ft)
	{
		// Despawn runs before deactivation, since an inactive object is what marks a pool slot as
		// free in GetText.
		ft.Despawn();
		ft.gameObject.SetActive(false);
	}
	
	public void SpawnText(Player p, int points, string header)
	{
		CreateText(p, points, header); 
	}
}
