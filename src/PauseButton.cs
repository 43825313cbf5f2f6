/*
 * A pause button kept as a scene singleton. It pauses the game and opens a three-button dialog
 * whose buttons call this object's handlers by method name. Keep playing calls PauseManager.Pause
 * again and closes the dialog. Quit sends analytics and calls GameManager.Quit. Restart sends
 * analytics, calls Pause, and runs a coroutine that swipes to black, clears the game, may show an
 * interstitial ad and then starts a new game at the current level.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PauseButton : UIButton
{
  static PauseButton s_Instance = null;
  public static PauseButton i {
    get {
      if (s_Instance == null) {
        s_Instance = FindObjectOfType(typeof(PauseButton)) as PauseButton;
        if (s_Instance == null)
          Debug.Log("Error: There needs to be exactly one PauseButton in the scene.");
      }

      return s_Instance;
    }
  }
  
  void OnDisable() {
    s_Instance = null;
  }
  void OnEnable() {
    s_Instance = this;
  }
  void Start()
  {
    // When no target is assigned and a GameManager exists, the GameManager's object becomes the
    // button's target.
    if (target == null && GameManager.Exists()) {
      target = GameManager.i.gameObject;
    }
  
    raycastCamera = GameObject.FindWithTag("UICamera").GetComponent<Camera>();
  }
  
  void Pause() {
    UIManager.i.PlaySound(UISound.MainButton);
    
    PauseManager.i.Pause();
    
    // Handlers are bound by method name on this object: Button 1 closes the dialog, Button 2
    // restarts and Cancel Button quits.
    Dialog dialog = DialogManager.i.ShowThreeButtonDialog("LEAVE GAME", "KEEP PLAYING", "RESTART", "END GAME");
    dialog.SetEvent("Button 1", gameObject, "CloseDialogEvent");
    dialog.SetEvent("Button 2", gameObject, "RestartDialogEvent");
    dialog.SetEvent("Cancel Button", gameObject, "QuitDialogEvent");
      
    // The body text explains the mode: fixed rules for arcade and the current level's hint for
    // challenges. Other modes keep the dialog's default text.
    if (GameManager.i.ArcadeGame) {
      dialog.bodyText.Text = "Score as much as you can before missing three shots.".ToUpper();
    } else if (GameManager.i.ChallengeGame) {
      int level = GameManager.i.CurrentLevel;
      dialog.bodyText.Text = LevelManager.i.Levels[level].hint.ToUpper();
    }
    
  }
  
  void QuitDialogEvent(Dialog dialog) { 
    UIManager.i.PlaySound(UISound.MainButton);
    
    int currentHighScore = GameManager.i.HighScore();
    
    CharacterManager CM = CharacterManager.i;
    Dictionary<string, string> dimensions = new Dictionary<string, string>();
    // The level is sent 1-based, so CurrentLevel 0 is reported as "1".
    dimensions["LevelNum"] = (GameManager.i.CurrentLevel+1).ToString();
    dimensions["DidQuit"] = "1";
    dimensions["HighScore"] = currentHighScore.ToString();
    dimensions["CoinCount"] = CurrencyManager.i.Amount.ToString();
    dimensions["Profile"] = CM.SelectedProfileID.ToString();
    dimensions ["Basketball"] = StoreManager.i.BaseBallPoints().ToString ();

    Analytics.TrackEvent("Quit Pressed", dimensions);
    
    GameManager.i.Quit();
    dialog.Close();
  }
  
  void RestartDialogEvent(Dialog dialog) { 
    UIManager.i.PlaySound(UISound.MainButton);
    
    CharacterManager CM = CharacterManager.i;
    Dictionary<string, string> dimensions = new Dictionary<string, string>();
    
    // Only challenge games send a real level number; every other mode reports "-1".
    if (GameManager.i.GameType == GameType.Challenges) {
      dimensions["LevelNum"] = (GameManager.i.CurrentLevel+1).ToString();
    } else {
      dimensions["LevelNum"] = "-1";
    }
    dimensions["DidQuit"] = "0";
    dimensions["HighScore"] = GameManager.i.HighScore().ToString();
    dimensions["CoinCount"] = CurrencyManager.i.Amount.ToString();
    dimensions["Profile"] = CM.SelectedProfileID.ToString();
    dimensions ["Basketball"] = StoreManager.i.BaseBallPoints().ToString ();
    Analytics.TrackEvent("Restart Pressed", dimensions);
    
    PauseManager.i.Pause();
    dialog.Close();
    
    StartCoroutine(NewGameHelper());
  }
  /// <summary>
  /// Order matters here: balls are removed and the screen is swiped to black and faded before the
  /// game is cleared, so the reset happens out of sight. The interstitial is requested only for
  /// players who have bought nothing, or on a jailbroken device.
  /// </summary>
  IEnumerator NewGameHelper() {
    
     UIManager.i.startGame.Play();
    
  BallManager.i.DespawnBalls();
    
    yield return Swiper.i.SwipeToBlack();
    Fader.i.Show();
    GameUI.i.HideAll(true);
    
    GameManager.i.ClearGame();
    
    if (!PackManager.HasBoughtSomething() ||  DeviceManager.i.IsJailbroken()) {
      AdManager.i.ShowInterstitial();
    }
    
    // Leaves full screen, waits a second, then waits frame by frame until AdManager reports no
    // interstitial showing. After that it restores full screen and starts the game 0.75 seconds
    // later.
    Screen.fullScreen = false;
    yield return new WaitForSeconds(1f);
    while (AdManager.i.ShowingInterstitial()) yield return null;
    Screen.fullScreen = true;
    yield return new WaitForSeconds(0.75f);
    
    // The new game starts at the same CurrentLevel.
    GameManager.i.NewGame(false, GameManager.i.CurrentLevel, true);
  }
  void CloseDialogEvent(Dialog dialog) { 
    UIManager.i.PlaySound(UISound.MainButton);
    
    PauseManager.i.Pause();
    dialog.Close();
  }
}
