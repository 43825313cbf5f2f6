/*
 * Pre-match multiplayer lobby screen. Show points the game camera at the main player's split view
 * and waits for an opponent. playerConnectedEvent then enables the ready button and creates the
 * opponent character, and opponentReadyEvent swaps the status texture to ready. The back and store
 * buttons leave through the title scene, swiping to black first when needed.
 */
using UnityEngine;
using System.Collections;

public class MultiplayerPlayScreen : UIScreen {
	
	public Transform playLevelTransform;
	public UIButton readyButton;
	public CCText startLevelContinueButtonText;
	public Renderer lookingForOpponentRenderer;
	public Renderer opponentStatusRenderer;
	public Texture2D waitingTex;
	public Texture2D readyTex;
	
	private ViewType viewType;
	private Vector3 replayButtonStartPos;
	private bool swiping;
	
	static MultiplayerPlayScreen s_Instance = null;
	public static MultiplayerPlayScreen i
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof(MultiplayerPlayScreen)) as MultiplayerPlayScreen;
				if (s_Instance == null)
					Debug.Log("Error: There needs to be exactly one MultiplayerPlayScreen in the scene.");
			}
			
			return s_Instance;
		}
	}
	
	private void OnDisable()
	{
		s_Instance = null;
		MultiplayerManager.playerConnectedEvent -= playerConnectedEvent;
		MultiplayerManager.opponentReadyEvent -= opponentReadyEvent;
	}
	
	/// <summary>
	/// Events are hooked only while the component is enabled, and both handlers ignore them while
	/// the screen is not visible.
	/// </summary>
	private void OnEnable()
	{
		s_Instance = this;
		MultiplayerManager.playerConnectedEvent += playerConnectedEvent;
		MultiplayerManager.opponentReadyEvent += opponentReadyEvent;
	}
	
	public override void Awake()
	{
		base.Awake();
		// The screen starts hidden until Show is called.
		Hide();
	}
	
	/// <summary>
	/// Declared with new, so a call through a UIScreen reference runs only the base Show and skips
	/// the camera and lobby setup below.
	/// </summary>
	public new void Show()
	{
		base.Show();
		
		GameCamera.i.SetState(GameCamera.State.FollowTransform, false);
		GameCamera.i.smoothing = 7f;
		Camera.main.fieldOfView = 45f;
		GameCamera.i.FollowTransform = PlayerManager.i.MainPlayer.transform.Find("Multiplayer Views/Split View");
		
		viewType = ViewType.PreGame;
		
		// The ready button stays hidden and ignores input until an opponent connects.
		readyButton.Hide();
		readyButton.SetAcceptsInput(false);
		startLevelContinueButtonText.Text = "READY";
		
		lookingForOpponentRenderer.enabled = true;
		opponentStatusRenderer.enabled = false;
		opponentStatusRenderer.material.mainTexture = waitingTex;
	}
	
	public override void Hide()
	{
		base.Hide();
		
		if(Visible)
			TitleManager.i.RevertCamera();
	}
	
	private void ReadyPressed()
	{
		UIManager.i.PlaySound(UISound.MainButton);
		// MultiplayerManager starts the match once the opponent is also ready.
		MultiplayerManager.i.StartMatchWhenOpponentReady();
		readyButton.Hide();
	}
	
	private void BackPressed()
	{
		// The sound plays even when a swipe is already running; the swiping flag then blocks a
		// second exit.
		UIManager.i.PlaySound(UISound.BackButton);
		
		if(swiping)
			return;
		
		// No TitleManager in the scene means the game scene is active. Outside the locker-room
		// court the exit swipes to black first, and inside it the title manager is switched in at
		// once. With a TitleManager present, the screen simply returns to the main menu.
		if(FindObjectOfType(typeof(TitleManager)) == null)
		{
			if(Court.current.transform.name != "Court (Locker Room)")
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
	
	private void StorePressed()
	{
		UIManager.i.PlaySound(UISound.MainButton);
		
		if(FindObjectOfType(typeof(TitleManager)) == null)
		{
			GameManager.i.titleManager.SetActive(true);
			GameManager.i.gameObject.SetActive(false);
		}
		
		StartCoroutine(FadeToBlack());
	}
	
	private IEnumerator FadeToBlack()
	{
		// Waits for the swipe to finish before showing the fader, hiding the screen and opening
		// the store, so the switch happens behind the black screen.
		yield return Swiper.i.SwipeToBlack();
		
		Fader.i.Show();
		Hide();
		TitleManager.i.LaunchToStore();
	}
	
	private IEnumerator SwipeHelper()
	{
		// Stays set for the whole coroutine, so BackPressed ignores repeated presses until the
		// title is launched.
		swiping = true;
		
		yield return Swiper.i.SwipeToBlack();
		
		Fader.i.Show();
		
		GameManager.i.titleManager.SetActive(true);
		GameManager.i.gameObject.SetActive(false);
		
		Hide();
		TitleManager.i.Launch(false);
		
		swiping = false;
	}
	
	private void playerConnectedEvent()
	{
		if(!Visible)
			return;
		
		readyButton.SetAcceptsInput(true);
		readyButton.Show();
		
		lookingForOpponentRenderer.enabled = false;
		opponentStatusRenderer.enabled = true;
		
		TitleManager.i.CreateOpponentCharacter();
	}
	
	private void opponentReadyEvent()
	{
		if(!Visible)
			return;
		
		opponentStatusRenderer.material.mainTexture = readyTex;
	}
	
	public enum ViewType
	{
		PreGame = 0,
		PostGame = 1,
	}
}
