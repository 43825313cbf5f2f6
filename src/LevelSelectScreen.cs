/*
 * Builds and runs the scrolling challenge list. Awake clones one template button into a fixed
 * pool. Each Show relabels that pool from LevelManager's data: scene header tiles, unlocked or
 * locked level tiles, and a final "Coming Soon" tile. It then sizes the scroll range and can jump
 * to a level. Buttons are found again by their GameObject name "Level N", so LevelPressed,
 * LevelButton and LevelButtonPosition all depend on the names UpdateLevelButtons assigns. Star
 * animations and particle bursts attach to those looked-up buttons, and Hide stops them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LevelSelectScreen : UIScreen
{
	private static LevelSelectScreen s_Instance = null;
	public static LevelSelectScreen i
	{
		get
		{
			if(s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof (LevelSelectScreen)) as LevelSelectScreen;

				if (s_Instance == null)
				{
					Debug.Log ("Error: There needs to be exactly one LevelSelectScreen in the scene.");
				}
			}
			
			return s_Instance;
		}
	}
	
	Vector3 startPos;
	/// <summary>
	/// Scale of the template button, captured in MakeLevelButtons; level tiles use it, and header
	/// tiles are narrowed to 78% of its x.
	/// </summary>
	Vector3 startScale;
	public Transform screenTransform;
	public UIScroller uiScroller;
	public Material baseMaterial;
	public AudioClip[] earnedStarClip;
	public AudioClip beatLevelClip;
	public Texture2D starNotDoneTex;
	public Texture2D starDoneTex;
	Vector3 iconOffset = new Vector3(0.405f, 0.002f, -0.4f);
	List<LevelButton> levelButtons = new List<LevelButton>();
	LevelButton moreLevelsComingButton;
	/// <summary>
	/// Size of the button pool; it must exceed the number of levels plus scene headers, because one
	/// more slot is taken for the "Coming Soon" tile.
	/// </summary>
	public int maxLevelButtons = 205;
	
	public float startVelocity;
	
	bool firstShow = true;

	public Transform particleSystem;
	
	void OnDisable()
	{
		s_Instance = null;
	}

	void OnEnable()
	{
		s_Instance = this;
	}

	public Vector3 IconOffset
	{
		get{ return iconOffset; }
	}

	public override void Awake()
	{
		startPos = screenTransform.position;
		uiScroller.Hide();
		Hide ();
		// The buttons are made after Hide, and only once; every later Show reuses and relabels
		// them.
		MakeLevelButtons(maxLevelButtons);
	}
	
	public void Show(int levelNum, bool beatLevel, bool jumpToCurrentLevel)
	{
		base.Show();
		
		int currentLevel = SingletonScript<LevelManager>.i.ClampedCurrentLevel();

		UpdateLevelButtons();

		SingletonScript<PlayerIconManager>.i.Show();

		Utilityx.SetVisibility(particleSystem, false);

		if(beatLevel)
		{
			Level level = SingletonScript<LevelManager>.i.LevelForNum(levelNum);
			StartCoroutine(AnimateStarsHelper(levelNum, SingletonScript<LevelManager>.i.PreviousStars, level.starsEarned));
		}

		uiScroller.SetVelocity(0f, startVelocity);
		// Passes true on the first show or after a beaten level, and false otherwise.
		uiScroller.Show(firstShow || beatLevel);

		// Jumps only when the player has reached level 3 or later. A levelNum of -1 means the
		// player's current level. The button's y is negated and clamped into the scroll range.
		if(jumpToCurrentLevel && currentLevel >= 3)
		{
			int jumpToLevel = levelNum;
			
			if(levelNum == -1)
			{
				jumpToLevel = currentLevel;
			}
			
			float newY = uiScroller.scrollYRange.Clamp(-LevelButton(jumpToLevel).transform.localPosition.y);
			
			screenTransform.transform.localPosition = new Vector3(screenTransform.transform.localPosition.x, newY, screenTransform.transform.localPosition.z);
		}

		CoinUI.i.Show();

		firstShow = false;
	}

	/// <summary>
	/// Moves the shared particle object under the level's button, 0.2 forward, and emits for 3 s.
	/// Nothing happens if the lookup returns null.
	/// </summary>
	IEnumerator EmitHelper(int currentLevel)
	{
		if(LevelButton(currentLevel) == null)
		{
			yield break;
		}

		particleSystem.parent = LevelButton(currentLevel).transform;
		particleSystem.localPosition = Vector3.forward * 0.2f;
		Utilityx.SetVisibility(particleSystem, true);
		Utilityx.EmitRecursively(particleSystem, true);
		yield return new WaitForSeconds(3f);
		Utilityx.EmitRecursively(particleSystem, false);
	}

	IEnumerator AnimateStarsHelper(int level, int startStars, int endStars)
	{
		if(LevelButton(level) == null)
		{
			yield break;
		}

		// The star children are found by name, "Star 1" to "Star 3", under the button.
		Transform[] starTransforms = new Transform[]{LevelButton(level).transform.Find("Star 1"), LevelButton(level).transform.Find("Star 2"), LevelButton(level).transform.Find("Star 3")};
		
		for(int i = 0; i < 3; i++)
		{
			Utilityx.SetVisibility(starTransforms[i], true);
			starTransforms[i].GetComponent<Renderer>().material.mainTexture = (i < startStars) ? starDoneTex : starNotDoneTex;
		}

		yield return new WaitForSeconds(0.5f);

		for(int i = startStars; i < endStars; i++)
		{
			Utilityx.SetVisibility(starTransforms[i], true);
			starTransforms[i].GetComponent<Renderer>().material.mainTexture = starDoneTex;

			// Star i plays earnedStarClip[i], and the background glows when the level first
			// reaches 3 stars; Hide's StopAllCoroutines cuts this sequence short.
			BerpIn b = BerpIn.BerpInTransform(starTransforms[i], 0.25f, 1.85f);
			b.scaleZ = false;
			RotateIn r = RotateIn.RotateInTransform(starTransforms[i], 0.25f, new Vector3(0f, 0f, 40f));
			SingletonScript<AudioManager>.i.PlayClip(earnedStarClip[i], 1f, 1f);

			yield return new WaitForSeconds(0.35f);
		}

		if(endStars == 3 && startStars != 3)
		{
			SingletonScript<AudioManager>.i.PlayClip(beatLevelClip, 1f, 1f);
			GlowOut.GlowOutTransform(LevelButton(level).transform.Find("Background"), 1.3f, 2f);
		}
	}

	public override void Hide()
	{
		base.Hide();
		uiScroller.Hide();
		StopAllCoroutines();
		
		Utilityx.EmitRecursively(particleSystem, false);
	}

	/// <summary>
	/// Walks the pool with two counters. activeLevelNum counts levels; totalObjectNum counts every
	/// tile used, headers included. When a level's scene differs from the previous one, the tile
	/// becomes a header and the same level is taken again on the next tile. With levels 0 and 1 in
	/// scene A and level 2 in scene B, the tiles are header, Level 0, Level 1, header, Level 2, and
	/// "Coming Soon" goes in slot 5.
	/// </summary>
	void UpdateLevelButtons()
	{
		int currentLevel = SingletonScript<LevelManager>.i.ClampedCurrentLevel();
		int maxLevel = SingletonScript<LevelManager>.i.MaxLevel();

		string prevSceneName = string.Empty;
		int curSceneNum = 0;

		int activeLevelNum = 0;
		int totalObjectNum = 0;

		for(int i = 0; i < levelButtons.Count; i++)
		{
			if(activeLevelNum > maxLevel - 1)
			{
				(levelButtons[i]).gameObject.SetActive(false);
			}
			else
			{
				Level level = SingletonScript<LevelManager>.i.LevelForNum(activeLevelNum);

				(levelButtons[i]).gameObject.SetActive(true);

				if(level.levelScene != prevSceneName)
				{
					(levelButtons[i]).gameObject.name = "Level Header " + curSceneNum;

					(levelButtons[i]).transform.localScale = new Vector3(startScale.x * 0.78f, startScale.y, startScale.z);

					levelButtons[i].headerText.Text = string.Empty;

					if(SingletonScript<LevelManager>.i.sceneNames.Contains(level.levelScene))
					{
						(levelButtons[i]).backgroundRenderer.material.mainTexture = SingletonScript<LevelManager>.i.levelImages[SingletonScript<LevelManager>.i.sceneNames.IndexOf(level.levelScene)];
					}

					Utilityx.SetColor((levelButtons[i]).transform, Color.white);

					levelButtons[i].button.SetAcceptsInput(false);
					levelButtons[i].button.Show();

					Utilityx.SetVisibility(levelButtons[i].limitText.transform, false);
					Utilityx.SetVisibility(levelButtons[i].scoreText.transform, false);
					
					Utilityx.SetVisibility(levelButtons[i].starTransforms[0], false);
					Utilityx.SetVisibility(levelButtons[i].starTransforms[1], false);
					Utilityx.SetVisibility(levelButtons[i].starTransforms[2], false);

					curSceneNum++;
				}
				else
				{
					(levelButtons[i]).gameObject.name = "Level " + activeLevelNum;

					(levelButtons[i]).transform.localScale = startScale;

					(levelButtons[i]).backgroundRenderer.material = baseMaterial;

					(levelButtons[i]).headerText.Text = "CHALLENGE " + (activeLevelNum + 1);

					levelButtons[i].limitText.Text = level.LimitsMiniDisplay();

					Utilityx.SetVisibility(levelButtons[i].limitText.transform, true);
					Utilityx.SetVisibility(levelButtons[i].scoreText.transform, true);
					
					Utilityx.SetVisibility(levelButtons[i].starTransforms[0], true);
					Utilityx.SetVisibility(levelButtons[i].starTransforms[1], true);
					Utilityx.SetVisibility(levelButtons[i].starTransforms[2], true);
					
					// Levels up to the clamped current level are tinted white and accept input;
					// later ones are greyed out and show "locked".
					if(activeLevelNum <= currentLevel)
					{
						Utilityx.SetColor((levelButtons[i]).transform, Color.white);
						
						levelButtons[i].button.SetAcceptsInput(true);
						levelButtons[i].button.Show();
						
						string miniDisplay = level.MiniDisplay();

						// Long score text is cut to 21 characters plus " ...", so a 30-character
						// string becomes 25 characters.
						if(miniDisplay.Length >= 23)
						{
							miniDisplay = miniDisplay.Substring(0, Mathf.Min(miniDisplay.Length, 21)) + " ...";
						}

						levelButtons[i].scoreText.Text = miniDisplay;
						levelButtons[i].scoreText.Width = Utilityx.GenerateTextWidth(levelButtons[i].scoreText.mesh, 0.2f);
					}
					else
					{
						Utilityx.SetColor((levelButtons[i]).transform, new Color(0.6f, 0.6f, 0.6f, 1f));
						
						levelButtons[i].button.SetAcceptsInput(false);
						levelButtons[i].button.Show();
						
						levelButtons[i].scoreText.Text = "locked";
					}

					Transform[] starTransforms = new Transform[]{levelButtons[i].starTransforms[0], levelButtons[i].starTransforms[1], levelButtons[i].starTransforms[2]};

					for(int j = 0; j < 3; j++)
					{
						starTransforms[j].GetComponent<Renderer>().material.mainTexture = level.starsEarned >= j + 1 ? starDoneTex : starNotDoneTex;
					}

					activeLevelNum++;
				}

				totalObjectNum++;
				prevSceneName = level.levelScene;
			}
		}

		// totalObjectNum now indexes the first unused slot, which becomes the "Coming Soon" tile.
		moreLevelsComingButton = levelButtons[totalObjectNum];
		(levelButtons[totalObjectNum]).gameObject.SetActive(true);
		(levelButtons[totalObjectNum]).gameObject.name = "More Levels";
		
		levelButtons[totalObjectNum].headerText.Text = "Coming Soon...";
		
		Utilityx.SetColor((levelButtons[totalObjectNum]).transform, new Color(0.6f, 0.6f, 0.6f, 1f));
		
		levelButtons[totalObjectNum].button.SetAcceptsInput(false);
		levelButtons[totalObjectNum].button.Show();
		
		Utilityx.SetVisibility(levelButtons[totalObjectNum].limitText.transform, false);
		Utilityx.SetVisibility(levelButtons[totalObjectNum].scoreText.transform, false);
		
		Utilityx.SetVisibility(levelButtons[totalObjectNum].starTransforms[0], false);
		Utilityx.SetVisibility(levelButtons[totalObjectNum].starTransforms[1], false);
		Utilityx.SetVisibility(levelButtons[totalObjectNum].starTransforms[2], false);

		// Each tile, level or header, takes 0.195 of scroll; 3 levels in 2 scenes give a range
		// from -0.975 to 0.
		uiScroller.scrollYRange = new Rangef((activeLevelNum + curSceneNum) * -0.195f, 0f);
	}

	void LevelPressed(UIButton button)
	{
		string buttonText = button.name;
		// Button names are "Level " plus the number, so skipping 6 characters leaves the digits:
		// "Level 12" gives 12.
		int levelNum = int.Parse(buttonText.Substring(6, buttonText.Length - 6));

		SingletonScript<UIManager>.i.selectButton.Play();

		Hide ();
		LevelScreen.i.Show(levelNum);
	}
	
	/// <summary>
	/// Button 0 is the template itself, and the rest are clones. From button 1 on, each steps 0.21
	/// up, moving 0.08 right for three steps and then 0.08 left for three, so x runs 0, 0.08, 0.16,
	/// 0.24, 0.16, 0.08, 0 and repeats every six. All buttons are left inactive here.
	/// </summary>
	void MakeLevelButtons(int buttonCount)
	{
		Transform startButton = screenTransform.Find("Level 0");
		
		startScale = startButton.localScale;
		
		int xPos = 0;
		float xRealPos = 0f;
		float yRealPos = 0f;
		
		for(int i = 0; i < buttonCount; i++)
		{
			GameObject newButton = startButton.gameObject;
			
			if(i > 0)
			{
				newButton = Instantiate(startButton.gameObject, startButton.position, startButton.rotation) as GameObject;
			}
			
			newButton.SetActive(true);
			
			newButton.transform.parent = startButton.parent;
			newButton.transform.localScale = startButton.localScale;
			
			if(i > 0)
			{
				if(xPos < 3)
				{
					xRealPos += 0.08f;
					yRealPos += 0.21f;
				}
				else if(xPos < 6)
				{
					xRealPos -= 0.08f;
					yRealPos += 0.21f;
				}
				
				if(xPos < 5)
				{
					xPos++;
				}
				else
				{
					xPos = 0;
				}
			}
			
			newButton.transform.localPosition += new Vector3(xRealPos, yRealPos, 0f);
			
			levelButtons.Add(newButton.GetComponent<LevelButton>());
			Utilityx.SetVisibility(newButton.transform, true);
			
			newButton.SetActive(false);
		}
	}
	
	/// <summary>
	/// Searches by name for "Level N". Numbers at or past MaxLevel return the "Coming Soon" tile;
	/// any other miss logs and returns null.
	/// </summary>
	public LevelButton LevelButton(int levelNum)
	{
		for(int i = 0; i < levelButtons.Count; i++)
		{
			if(levelButtons[i].gameObject.name == "Level " + levelNum)
			{
				return levelButtons[i];
			}
		}
		
		if(levelNum >= SingletonScript<LevelManager>.i.MaxLevel())
		{
			return moreLevelsComingButton;
		}
		
		Debug.Log(levelNum + " is greater then levels");
		
		return null;
	}

	/// <summary>
	/// Matches buttons the same way as LevelButton, returning the world position, or Vector3.zero
	/// when nothing matches.
	/// </summary>
	public Vector3 LevelButtonPosition(int levelNum)
	{
		for(int i = 0; i < levelButtons.Count; i++)
		{
			if(levelButtons[i].gameObject.name == "Level " + levelNum)
			{
				return levelButtons[i].transform.position;
			}
		}

		if(levelNum >= SingletonScript<LevelManager>.i.MaxLevel())
		{
			return moreLevelsComingButton.transform.position;
		}

		Debug.Log(levelNum + " is greater then levels2");

		return Vector3.zero;
	}
}
