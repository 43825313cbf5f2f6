/*
 * Drives the multiplayer start panel. Awake reads the saved level index from PlayerPrefs and hides
 * the panel. Show greys out the court and blocks the play button when that court is locked, then
 * pops the button in after a short delay. Play hands off to MultiplayerManager matchmaking and the
 * play screen. Back either returns to the title menu directly or, outside the title scene,
 * re-enables the title manager, first swiping to black on courts other than the locker room.
 */
using System.Collections;
using UnityEngine;

public class MultiplayerStartScreen : UIScreen
{
    private static MultiplayerStartScreen s_Instance = null;

    public static MultiplayerStartScreen i
    {
        get
        {
            // OnEnable normally fills this field, so the scene search only runs while the panel is
            // disabled; if nothing is found, the error is only logged and null is returned.
            if (s_Instance == null)
            {
                s_Instance = FindObjectOfType(typeof (MultiplayerStartScreen)) as MultiplayerStartScreen;
                if (s_Instance == null)
                    Debug.Log("Error: There needs to be exactly one MultiplayerStartScreen in the scene.");
            }
            return s_Instance;
        }
    }

    private void OnDisable()
    {
        s_Instance = null;
    }

    private void OnEnable()
    {
        s_Instance = this;
    }
    public Transform playLevelTransform;
    public UIButton playLevelButton;
    public CCText startLevelContinueButtonText;
    public Transform playLevelBackgroundTransform;
    public Renderer levelIconRenderer;
    public Renderer lockIconRenderer;

    private int selectedLevel;
    private int selectedDifficulty = 1;

    public int SelectedLevel
    {
        set { selectedLevel = value; }
    }

    public UIButton watchButton;
    public UIButton replayButton;
    public Transform endGameTransform;
    public CCText endLevelContinueButtonText;

    public override void Awake()
    {
        base.Awake();
        Hide();

        // Show uses this stored index directly to pick from levelImages, so it must lie within
        // that array.
        selectedLevel = PlayerPrefs.GetInt("LevelScene");
        selectedDifficulty = PlayerPrefs.GetInt("GameDifficulty", 1);

        replayButtonStartPos = replayButton.transform.position;
    }

    public void Show()
    {
        base.Show();
        playLevelButton.Hide();
        replayButton.Hide();
        watchButton.Hide();

        bool courtUnlocked = SingletonScript<LevelManager>.i.CourtUnlocked(selectedLevel);
        lockIconRenderer.enabled = !courtUnlocked;
        // Locked courts are drawn at 60% brightness, show the lock icon and refuse play input.
        levelIconRenderer.material.color = courtUnlocked ? Color.white : new Color(0.6f, 0.6f, 0.6f, 1);
        playLevelButton.SetAcceptsInput(courtUnlocked);

        levelIconRenderer.material.mainTexture =
            SingletonScript<LevelManager>.i.levelImages[selectedLevel];

        startLevelContinueButtonText.Text = "CONTINUE";
        StartCoroutine(AnimateIntroHelper());

        CoinUI.i.Show();
    }

    private IEnumerator AnimateIntroHelper()
    {
        // Show hides the play button, and it only reappears here, after a 0.15 second delay.
        yield return new WaitForSeconds(0.15f);
        var buttonBerp = BerpIn.BerpInTransform(playLevelButton.transform, 0.4f, 0.4f);
        buttonBerp.scaleZ = false;
        playLevelButton.Show();
    }

    public override void Hide()
    {
        base.Hide();
        if (Visible)
        {
            SingletonScript<TitleManager>.i.RevertCamera();
        }
    }

    private void PlayPressed()
    {
        SingletonScript<UIManager>.i.PlaySound(UISound.MainButton);
        playLevelButton.Hide();
        Hide();
        MultiplayerManager.i.FindMatch(GameType.ArcadeMultiplayer);
        MultiplayerPlayScreen.i.Show();
    }

    private void StartNewGame()
    {
        Hide();
        StoreScreen.i.Show(true, GameType.Arcade, -1);
    }

    private void BackPressed()
    {
        SingletonScript<UIManager>.i.PlaySound(UISound.BackButton);
        // The sound plays before this check, so a press during a swipe still clicks but does
        // nothing else; SwipeHelper sets and clears the flag.
        if (swiping)
            return;

        // With no TitleManager in the scene, the game scene is active: the locker room court
        // switches back at once, and other courts first swipe to black.
        if (FindObjectOfType(typeof (TitleManager)) == null)
        {
            if (Court.current.transform.name != "Court (Locker Room)")
            {
                StartCoroutine(SwipeHelper());
            }
            else
            {
                GameManager.i.titleManager.SetActive(true);
                GameManager.i.gameObject.SetActive(false);
                Hide();
                TitleManager.i.Launch(false);
            }
        }
        else
        {
            Hide();
            TitleManager.i.ShowMainMenu();
        }
    }

    private IEnumerator FadeToBlack()
    {
        yield return Swiper.i.SwipeToBlack();
        Fader.i.Show();
        Hide();
        TitleManager.i.LaunchToStore();
    }

    private bool swiping;
    private Vector3 replayButtonStartPos;

    private IEnumerator SwipeHelper()
    {
        // The flag stays raised for the whole swipe so BackPressed cannot start a second one, and
        // it is cleared only after the title launch.
        swiping = true;
        yield return Swiper.i.SwipeToBlack();

        Fader.i.Show();
        GameManager.i.titleManager.SetActive(true);
        GameManager.i.gameObject.SetActive(false);
        Hide();
        TitleManager.i.Launch(false);
        swiping = false;
    }
}
