/*
 * Shows one to three power-up icons above the basket and swaps them in response to game and court
 * events. Each score outside the tutorial hides the current set with a sound, a particle burst and
 * a berp-out. Unless the last ball was shot, it then schedules a new draw one second later: one
 * icon after an empty set, or a 1-in-3 chance of two after one, or of three after two. Misses fade
 * the set out quietly, and new or ended games clear it at once. currentPowerups is the shared
 * state: Show fills it, every hide path clears it, and its count picks the layout, sound and
 * particles.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PowerupUI : SingletonScript<PowerupUI> {
  
  public Transform mainTransform;
  public Transform leftTransform;
  public Transform rightTransform;
  public Transform leftCloseTransform;
  public Transform rightCloseTransform;
  public Texture2D mysteryTex;
  
  public AudioCrumb scoreCrumb;
  public AudioCrumb score3XCrumb;
  
  /// <summary>
  /// Particle clones made by Setup; they stay null until then, so Setup has to run before
  /// HideImmediately or before any score reaches EmitParticles.
  /// </summary>
  private ParticleSystem scoreParticles;
  private ParticleSystem scoreParticlesBig;
  
  public List<PowerUpType> CurrentPowerups { get { return currentPowerups; } }
  /// <summary>
  /// Power-ups on screen, in slot order left to right when there are two or three. Its count picks
  /// the layout in Show and HideHelper and the effects in scoreEvent. Show assigns a new list for
  /// two or three, so a caller that kept an earlier CurrentPowerups result won't see the change.
  /// </summary>
  private List<PowerUpType> currentPowerups;
  
  private bool visible = false;
  
  /// <summary>
  /// The events are static, so each handler added here is removed in OnDisable; otherwise a
  /// disabled or destroyed UI would still be called.
  /// </summary>
  private void OnEnable() {
    GameManager.newGameEvent += newGameEvent;
    GameManager.endGameEvent += endGameEvent;
    GameManager.beatHighScoreEvent += beatHighScoreEvent;
    CourtManager.scoreEvent += scoreEvent;
    CourtManager.missEvent += missEvent;
  }
  
  private void OnDisable() {
    GameManager.newGameEvent -= newGameEvent;
    GameManager.endGameEvent -= endGameEvent;
    GameManager.beatHighScoreEvent -= beatHighScoreEvent;
    CourtManager.scoreEvent -= scoreEvent;
    CourtManager.missEvent -= missEvent;
  }
  
  private void Awake() {
    // Built in Awake, which Unity runs before OnEnable, so the list exists before any subscribed
    // event reaches a handler.
    currentPowerups = new List<PowerUpType>();
  }
  
  /// <summary>
  /// Needs a Basket found upward from this object. Both particle clones become siblings of this
  /// object: the small one sits 0.4 units below the rim centre and the big one at it. The UI then
  /// starts hidden.
  /// </summary>
  public void Setup() {
    
    Basket basket = Utilityx.GetComponentUpwardsFrom<Basket>(gameObject);
    
    GameObject scoreParticlesInst = (GameObject)Instantiate(SingletonScript<BasketManager>.i.scorePUParticlesPrefab.gameObject);
    scoreParticlesInst.transform.parent = transform.parent;
    scoreParticlesInst.transform.position = basket.RimCenterPosition() + Vector3.up * -0.4f;
    scoreParticles = scoreParticlesInst.GetComponent<ParticleSystem>();
    
    GameObject scoreParticlesBigInst = (GameObject)Instantiate(SingletonScript<BasketManager>.i.scoreBigPUParticlesPrefab.gameObject);
    scoreParticlesBigInst.transform.parent = transform.parent;
    scoreParticlesBigInst.transform.position = basket.RimCenterPosition();
    scoreParticlesBig = scoreParticlesBigInst.GetComponent<ParticleSystem>();
    
    HideImmediately();
  }
  
  #region Event handling
  
  /// <summary>
  /// New and ended games drop the set at once, with no fade and no score effects.
  /// </summary>
  private void newGameEvent(GameType gameType, bool firstGame) {
    HideImmediately();
  }
  
  private void endGameEvent(EndGameType egt, int levelNum) {
    HideImmediately();
  }
  
  private void scoreEvent(Player player, Ball ball, int points, ShotType shotType) {
    if (SingletonScript<Tutorial>.i.Visible) {
      return;
    }
    
    // Captured before Hide starts, because HideHelper clears currentPowerups only after its
    // animation, and the chance below depends on the count that was shown.
    int wasShowing = 0;
    // Play score sound
    if (currentPowerups.Count == 1) {
      scoreCrumb.Play();
      StartCoroutine(EmitParticles(false));
      Hide(true);
      wasShowing = 1;
    }
    else if (currentPowerups.Count == 2) {
      score3XCrumb.Play();
      StartCoroutine(EmitParticles(false));
      Hide(true);
      wasShowing = 2;
    }
    else if (currentPowerups.Count == 3) {
      score3XCrumb.Play();
      StartCoroutine(EmitParticles(true));
      Hide(true);
      wasShowing = 3;
    }
    
    // On the last ball the set is still hidden with score effects, but no new one is drawn.
    if (SingletonScript<GameManager>.i.ShotLastBall) {
      return;
    }
    
    // Chance to show a new one
    if (wasShowing == 0) {
      // Was showing nothing, shows 1
      StartCoroutine(ShowAfterSecondsHelper(1, 1.0f));
    }
    else if (wasShowing == 1) {
      // Was showing 1, chance to show 2
      if (Random.Range(0, 3) == 0) {
        // Random.Range with int bounds excludes the top, giving 0, 1 or 2, so this is a 1-in-3
        // chance; the same holds for three below.
        StartCoroutine(ShowAfterSecondsHelper(2, 1.0f));
      }
    }
    else if (wasShowing == 2) {
      // Was showing 2, chance to show 3
      if (Random.Range(0, 3) == 0) {
        StartCoroutine(ShowAfterSecondsHelper(3, 1.0f));
      }
    }
    
  }

  /// <summary>
  /// Waits t seconds, then shows count icons only if the game is still active. The 1.0 s delay used
  /// by scoreEvent outlasts HideHelper's longest run of 0.6 s, so that run's final Clear happens
  /// before Show refills the list.
  /// </summary>
  private IEnumerator ShowAfterSecondsHelper(int count, float t) {
    yield return new WaitForSeconds(t);
    if (SingletonScript<GameManager>.i.GameActive()) {
      Show(count);
    }
  }
  
  /// <summary>
  /// Turns emission on for the small particles after one or two icons, or the big ones after three,
  /// and off again 2.2 s later.
  /// </summary>
  private IEnumerator EmitParticles(bool big) {
    if (big) {
      Utilityx.EmitRecursively(scoreParticlesBig.transform, true);
    }
    else {
      Utilityx.EmitRecursively(scoreParticles.transform, true);
    }
    yield return new WaitForSeconds(2.2f);
    if (big) {
      Utilityx.EmitRecursively(scoreParticlesBig.transform, false);
    }
    else {
      Utilityx.EmitRecursively(scoreParticles.transform, false);
    }
  }
  
  private IEnumerator EmitExplosionParticles() {
    yield return new WaitForSeconds(2.2f);
  }

  
  /// <summary>
  /// Outside the tutorial, a miss fades the set out without the berp-out and no new set is drawn;
  /// both branches hide the same way.
  /// </summary>
  private void missEvent(Player player, Ball ball, int points, ShotType shotType) {
    if (SingletonScript<Tutorial>.i.Visible) {
      return;
    }
    
    if (SingletonScript<GameManager>.i.ShotLastBall) {
      Hide(false);
      return;
    }
    
    Hide(false);
  }
  
  #endregion
  
  /// <summary>
  /// Puts one given power-up in the main slot with the single-icon layout, skipping the random
  /// draw, the None check and the mystery disguise.
  /// </summary>
  public void ForceShow(PowerUpType pu) {
    
    currentPowerups.Clear();
    currentPowerups.Add(pu);
    
    SingletonScript<UIManager>.i.powerupShow.Play();
    
    mainTransform.localScale = Vector3.one;
    Utilityx.SetVisibility(leftTransform, false);
    Utilityx.SetVisibility(mainTransform, true);
    Utilityx.SetVisibility(rightTransform, false);
    Utilityx.SetVisibility(leftCloseTransform, false);
    Utilityx.SetVisibility(rightCloseTransform, false);
    BerpIn berpIn = BerpIn.BerpInTransform(mainTransform, 0.4f, 0.3f);
    berpIn.scaleZ = false;
    {      
      // The enum value cast to int indexes powerUpIcons, so that array must list icons in the
      // enum's order.
      mainTransform.GetComponent<Renderer>().material.mainTexture = SingletonScript<BallManager>.i.powerUpIcons[(int) currentPowerups[0]];
    }

  }
  
  /// <summary>
  /// Draws count power-ups from the pool for the current game type, rejects the draw if any entry
  /// is None, and lays out one, two or three slots.
  /// </summary>
  private void Show(int count) {
    // Stays 0 outside Challenges, and the pool stays empty for game types other than Arcade,
    // ArcadeMultiplayer and Challenges.
    float ballPUIncrease = 0;
    
    List<PowerUp> powerUps = new List<PowerUp>();
    if (SingletonScript<GameManager>.i.GameType == GameType.Arcade || SingletonScript<GameManager>.i.GameType == GameType.ArcadeMultiplayer) {
      powerUps = SingletonScript<PowerupManager>.i.arcadePowerups;
    }
    else if (SingletonScript<GameManager>.i.GameType == GameType.Challenges) {
      Level level = SingletonScript<LevelManager>.i.LevelForNum(SingletonScript<GameManager>.i.CurrentLevel);
      
      // Starts from the base ball's frequency bonus.
      ballPUIncrease = FrequencyIncreaseForBall(SingletonScript<BallManager>.i.BallForID(SingletonScript<StoreManager>.i.BaseBallID()).powerUps);
      
      // The replay bonus applies only from the third play of a level and only when the game's
      // level equals LevelManager's CurrentLevel. Plays 3 gives (3-1)*0.05 = 0.1, plays 5 gives
      // 0.2, and from plays 11 on the clamp holds it at 0.5.
      if (level.plays >= 3 && SingletonScript<LevelManager>.i.CurrentLevel == SingletonScript<GameManager>.i.CurrentLevel) {
        float adjust = Mathf.Clamp((level.plays - 1) * 0.05f, 0, 0.5f);
        ballPUIncrease += adjust;
      }
      powerUps = level.powerUps;
    }
    
    if (count == 1) {
      PowerUpType pu = SingletonScript<PowerupManager>.i.RandomPowerUp(powerUps, ballPUIncrease);
      
      // Mystery box eligibility: Challenge games from level 3 on, or Arcade games.
      bool tryShowMB = (SingletonScript<GameManager>.i.CurrentLevel >= 3 && SingletonScript<GameManager>.i.ChallengeGame) || SingletonScript<GameManager>.i.ArcadeGame;
      // Also needs the level to allow it and LevelManager to report none shown yet.
      // Random.Range(0, 50) == 0 is a 1-in-50 chance, and setting HasShownMysteryBox keeps it to
      // once.
      if (tryShowMB && SingletonScript<LevelManager>.i.LevelShowsMysterBox && !SingletonScript<LevelManager>.i.HasShownMysteryBox && Random.Range(0, 50) == 0) {
        pu = PowerUpType.MysteryBox;
        SingletonScript<LevelManager>.i.HasShownMysteryBox = true;
      }
      
      currentPowerups.Clear();
      currentPowerups.Add(pu);
    }
    else if (count == 2) {
      // The helpers only ensure at least one real entry, so a draw such as [None, X] still reaches
      // the rejection below.
      currentPowerups = TwoRandomPowerups(ballPUIncrease);
    }
    else if (count == 3) {
      currentPowerups = ThreeRandomPowerups(ballPUIncrease);
    }
    
    // Any None entry drops the whole set: the list is cleared and Hide runs, so nothing appears.
    // Returning right after Clear leaves the foreach before it steps the changed list.
    foreach (PowerUpType pu in currentPowerups) {
      if (!IsPowerup(pu)) {
        currentPowerups.Clear();
        Hide(false);
        
        return;
      }
    }
    
    if (count == 1) {

      SingletonScript<UIManager>.i.powerupShow.Play();

      mainTransform.localScale = Vector3.one;
      Utilityx.SetVisibility(leftTransform, false);
      Utilityx.SetVisibility(mainTransform, true);
      Utilityx.SetVisibility(rightTransform, false);
      Utilityx.SetVisibility(leftCloseTransform, false);
      Utilityx.SetVisibility(rightCloseTransform, false);
      BerpIn berpIn = BerpIn.BerpInTransform(mainTransform, 0.4f, 0.3f);
      berpIn.scaleZ = false;
      {
        // One time in four, every slot shows mysteryTex instead of its icon; HideHelper reveals
        // the real icons as the set leaves.
        if (Random.Range(0, 4) == 0) {
          // render the mystery box texture
          mainTransform.GetComponent<Renderer>().material.mainTexture = mysteryTex;
        } else {      
          mainTransform.GetComponent<Renderer>().material.mainTexture = SingletonScript<BallManager>.i.powerUpIcons[(int) currentPowerups[0]];
        }
      }
    }
    else if (count == 2) {

      SingletonScript<UIManager>.i.powerupShow.Play();

      // The pair layout uses the two close slots and leaves main hidden.
      leftCloseTransform.localScale = Vector3.one;
      rightCloseTransform.localScale = Vector3.one;
      Utilityx.SetVisibility(leftTransform, false);
      Utilityx.SetVisibility(mainTransform, false);
      Utilityx.SetVisibility(rightTransform, false);
      Utilityx.SetVisibility(leftCloseTransform, true);
      Utilityx.SetVisibility(rightCloseTransform, true);
      BerpIn leftBerpIn = BerpIn.BerpInTransform(leftCloseTransform, 0.4f, 0.3f);
      leftBerpIn.scaleZ = false;
      BerpIn rightBerpIn = BerpIn.BerpInTransform(rightCloseTransform, 0.4f, 0.3f);
      rightBerpIn.scaleZ = false;
      {
        if (Random.Range(0, 4) == 0) {
          // render the mystery box texture
          leftCloseTransform.GetComponent<Renderer>().material.mainTexture = mysteryTex;
          rightCloseTransform.GetComponent<Renderer>().material.mainTexture = mysteryTex;
        } else {      
          leftCloseTransform.GetComponent<Renderer>().material.mainTexture = SingletonScript<BallManager>.i.powerUpIcons[(int) currentPowerups[0]];
          rightCloseTransform.GetComponent<Renderer>().material.mainTexture = SingletonScript<BallManager>.i.powerUpIcons[(int) currentPowerups[1]];
        }
      }
    }
    else if (count == 3) {

      // The three-slot layout uses the big show sound and sets all three icons to 0.8 scale before
      // the berp-in.
      SingletonScript<UIManager>.i.bigPowerupShow.Play();

      Utilityx.SetVisibility(leftTransform, true);
      Utilityx.SetVisibility(mainTransform, true);
      Utilityx.SetVisibility(rightTransform, true);
      Utilityx.SetVisibility(leftCloseTransform, false);
      Utilityx.SetVisibility(rightCloseTransform, false);
      mainTransform.localScale = Vector3.one * 0.8f;
      leftTransform.localScale = Vector3.one * 0.8f;
      rightTransform.localScale = Vector3.one * 0.8f;
      BerpIn leftBerpIn = BerpIn.BerpInTransform(leftTransform, 0.4f, 0.3f);
      leftBerpIn.scaleZ = false;
      BerpIn mainBerpIn = BerpIn.BerpInTransform(mainTransform, 0.4f, 0.3f);
      mainBerpIn.scaleZ = false;
      BerpIn rightBerpIn = BerpIn.BerpInTransform(rightTransform, 0.4f, 0.3f);
      rightBerpIn.scaleZ = false;
      {
        if (Random.Range(0, 4) == 0) {
          // render the mystery box texture
          leftTransform.GetComponent<Renderer>().material.mainTexture = mysteryTex;
          mainTransform.GetComponent<Renderer>().material.mainTexture = mysteryTex;
          rightTransform.GetComponent<Renderer>().material.mainTexture = mysteryTex;
        } else {      
          leftTransform.GetComponent<Renderer>().material.mainTexture = SingletonScript<BallManager>.i.powerUpIcons[(int) currentPowerups[0]];
          mainTransform.GetComponent<Renderer>().material.mainTexture = SingletonScript<BallManager>.i.powerUpIcons[(int) currentPowerups[1]];
          rightTransform.GetComponent<Renderer>().material.mainTexture = SingletonScript<BallManager>.i.powerUpIcons[(int) currentPowerups[2]];
        }
      }
    }
    visible = true;
  }
  
  /// <summary>
  /// Bonus per setting: VeryLow 0, Low 0.05, Medium 0.1, High 0.15, any other value 0.2.
  /// </summary>
  private float FrequencyIncreaseForBall(PowerupFrequency pf) {
    if (pf == PowerupFrequency.VeryLow) {
      return 0;
    }
    else if (pf == PowerupFrequency.Low) {
      return 0.05f;
    }
    else if (pf == PowerupFrequency.Medium) {
      return 0.1f;
    }
    else if (pf == PowerupFrequency.High) {
      return 0.15f;
    }
    else {
      return 0.2f;
    }
  }
  
  /// <summary>
  /// Only PowerUpType.None counts as no power-up.
  /// </summary>
  private bool IsPowerup(PowerUpType pu) {
    if (pu == PowerUpType.None) {
      return false;
    }
    return true;
  }

  /// <summary>
  /// Picks the same pool as Show and draws two entries, redrawing both while both are None.
  /// </summary>
  public List<PowerUpType> TwoRandomPowerups(float ballPUIncrease) {
    List<PowerUpType> powerups = new List<PowerUpType>();
    List<PowerUp> powerUps = new List<PowerUp>();
    
    if (SingletonScript<GameManager>.i.GameType == GameType.Arcade || SingletonScript<GameManager>.i.GameType == GameType.ArcadeMultiplayer) {
      powerUps = SingletonScript<PowerupManager>.i.arcadePowerups;
    }
    else if (SingletonScript<GameManager>.i.GameType == GameType.Challenges) {
      Level level = SingletonScript<LevelManager>.i.LevelForNum(SingletonScript<GameManager>.i.CurrentLevel);
      powerUps = level.powerUps;
    }
    
    powerups.Add(SingletonScript<PowerupManager>.i.RandomPowerUp(powerUps, ballPUIncrease));
    powerups.Add(SingletonScript<PowerupManager>.i.RandomPowerUp(powerUps, ballPUIncrease));
    
    // Caps redraws at 1000. If the pool never yields a real entry, the all-None pair is returned
    // and Show then rejects it.
    int safetyCount = 0;
    while ((!IsPowerup(powerups[0]) && !IsPowerup(powerups[1])) && safetyCount < 1000) {
      safetyCount++;
      powerups.Clear();
      
      powerups.Add(SingletonScript<PowerupManager>.i.RandomPowerUp(powerUps, ballPUIncrease));
      powerups.Add(SingletonScript<PowerupManager>.i.RandomPowerUp(powerUps, ballPUIncrease));
    }
    if (safetyCount == 1000) {
      Debug.Log("Hit ThreeRandomBalls safety");
    }
    return powerups;
  }

  /// <summary>
  /// The same as TwoRandomPowerups with three draws. The loop needs only one of the three to be real.
  /// </summary>
  public List<PowerUpType> ThreeRandomPowerups(float ballPUIncrease) {
    List<PowerUpType> powerups = new List<PowerUpType>();
    List<PowerUp> powerUps = new List<PowerUp>();
    
    if (SingletonScript<GameManager>.i.GameType == GameType.Arcade || SingletonScript<GameManager>.i.GameType == GameType.ArcadeMultiplayer) {
      powerUps = SingletonScript<PowerupManager>.i.arcadePowerups;
    }
    else if (SingletonScript<GameManager>.i.GameType == GameType.Challenges) {
      Level level = SingletonScript<LevelManager>.i.LevelForNum(SingletonScript<GameManager>.i.CurrentLevel);
      powerUps = level.powerUps;
    }
    
    powerups.Add(SingletonScript<PowerupManager>.i.RandomPowerUp(powerUps, ballPUIncrease));
    powerups.Add(SingletonScript<PowerupManager>.i.RandomPowerUp(powerUps, ballPUIncrease));
    powerups.Add(SingletonScript<PowerupManager>.i.RandomPowerUp(powerUps, ballPUIncrease));
    
    int safetyCount = 0;
    while ((!IsPowerup(powerups[0]) && !IsPowerup(powerups[1]) && !IsPowerup(powerups[2])) && safetyCount < 1000) {
      safetyCount++;
      powerups.Clear();
      
      powerups.Add(SingletonScript<PowerupManager>.i.RandomPowerUp(powerUps, ballPUIncrease));
      powerups.Add(SingletonScript<PowerupManager>.i.RandomPowerUp(powerUps, ballPUIncrease));
      powerups.Add(SingletonScript<PowerupManager>.i.RandomPowerUp(powerUps, ballPUIncrease));
    }
    if (safetyCount == 1000) {
      Debug.Log("Hit ThreeRandomBalls safety");
    }
    return powerups;
  }
  
  /// <summary>
  /// Hides every slot, stops both particle systems and clears the set at once, with no animation;
  /// used by Setup and by new and ended games.
  /// </summary>
  public void HideImmediately() {
    Utilityx.SetVisibility(leftTransform, false);
    Utilityx.SetVisibility(mainTransform, false);
    Utilityx.SetVisibility(rightTransform, false);
    Utilityx.SetVisibility(leftCloseTransform, false);
    Utilityx.SetVisibility(rightCloseTransform, false);
    Utilityx.EmitRecursively(scoreParticles.transform, false);
    Utilityx.EmitRecursively(scoreParticlesBig.transform, false);
    currentPowerups.Clear();
    visible = false;
  }
  
  public void Hide(bool didScore) {
    // Starts HideHelper by name. The hide finishes over later frames, and currentPowerups stays
    // filled until it does.
    StartCoroutine("HideHelper", didScore);
  }
  
  /// <summary>
  /// Each used slot is first set to mysteryTex and then, if mysteryTex is assigned, to its real
  /// icon, so a set disguised by Show leaves showing what it was. The visible layout then fades out
  /// over 0.6 s, with a berp-out on top after a score.
  /// </summary>
  private IEnumerator HideHelper(bool didScore) {
    if (currentPowerups.Count == 1) {
      Texture2D newTex = mysteryTex;
      mainTransform.GetComponent<Renderer>().material.mainTexture = newTex;
      if (newTex) {
        mainTransform.GetComponent<Renderer>().material.mainTexture = SingletonScript<BallManager>.i.powerUpIcons[(int) currentPowerups[0]];
      }
    }
    else if (currentPowerups.Count == 2) {
      Texture2D newTex = mysteryTex;
      leftCloseTransform.GetComponent<Renderer>().material.mainTexture = newTex;
      if (newTex) {
        leftCloseTransform.GetComponent<Renderer>().material.mainTexture = SingletonScript<BallManager>.i.powerUpIcons[(int) currentPowerups[0]];
      }
      newTex = mysteryTex;
      rightCloseTransform.GetComponent<Renderer>().material.mainTexture = newTex;
      if (newTex) {
        rightCloseTransform.GetComponent<Renderer>().material.mainTexture = SingletonScript<BallManager>.i.powerUpIcons[(int) currentPowerups[1]];
      }
    }
    else if (currentPowerups.Count == 3) {
      Texture2D newTex = mysteryTex;
      leftTransform.GetComponent<Renderer>().material.mainTexture = newTex;
      if (newTex) {
        leftTransform.GetComponent<Renderer>().material.mainTexture = SingletonScript<BallManager>.i.powerUpIcons[(int) currentPowerups[0]];
      }
      newTex = mysteryTex;
      mainTransform.GetComponent<Renderer>().material.mainTexture = newTex;
      if (newTex) {
        mainTransform.GetComponent<Renderer>().material.mainTexture = SingletonScript<BallManager>.i.powerUpIcons[(int) currentPowerups[1]];
      }
      newTex = mysteryTex;
      rightTransform.GetComponent<Renderer>().material.mainTexture = newTex;
      if (newTex) {
        rightTransform.GetComponent<Renderer>().material.mainTexture = SingletonScript<BallManager>.i.powerUpIcons[(int) currentPowerups[2]];
      }
    }
    
    // The layout is found from enabled renderers. The left slot is checked first because main is
    // also enabled in the three-slot layout; testing main first would run the single-icon branch
    // for three icons.
    if (leftTransform.GetComponent<Renderer>().enabled) {
      FadeOut.FadeOutTransform(leftTransform, 0.6f);
      if (didScore) {
        BerpOut.BerpOutTransform(leftTransform, 1.2f, 1.5f);
      }
      // Icons fade left to right, 0.15 s apart, 0.45 s in total.
      yield return new WaitForSeconds(0.15f);
      
      FadeOut.FadeOutTransform(mainTransform, 0.6f);
      if (didScore) {
        BerpOut.BerpOutTransform(mainTransform, 1.2f, 1.5f);
      }
      yield return new WaitForSeconds(0.15f);
      FadeOut.FadeOutTransform(rightTransform, 0.6f);
      if (didScore) {
        BerpOut.BerpOutTransform(rightTransform, 1.2f, 1.5f);
      }
      yield return new WaitForSeconds(0.15f);
    }
    else if (mainTransform.GetComponent<Renderer>().enabled) {
      FadeOut.FadeOutTransform(mainTransform, 0.6f);
      if (didScore) {
        BerpOut.BerpOutTransform(mainTransform, 1.2f, 1.5f);
      }
      // Waits out the 0.6 s fade before hiding the slot.
      yield return new WaitForSeconds(0.6f);
      
      Utilityx.SetVisibility(mainTransform, false);
    }
    else if (leftCloseTransform.GetComponent<Renderer>().enabled) {
      FadeOut.FadeOutTransform(leftCloseTransform, 0.6f);
      FadeOut.FadeOutTransform(rightCloseTransform, 0.6f);
      if (didScore) {
        BerpOut.BerpOutTransform(leftCloseTransform, 1.2f, 1.5f);
        BerpOut.BerpOutTransform(rightCloseTransform, 1.2f, 1.5f);
      }
      yield return new WaitForSeconds(0.6f);
      Utilityx.SetVisibility(rightCloseTransform, false);
    }

    // Cleared only once the animations finish; a Show that ran before this point would lose its
    // new set here.
    currentPowerups.Clear();
    visible = false;
  }
  
  private void beatHighScoreEvent() {
  }
  
  
}
