/*
 * A wind indicator that listens to GameManager events while enabled. It shows itself when a
 * Challenges game starts on a level that uses wind, and hides at game end. Setup must run first to
 * record the arrow's start position and hide the indicator. While visible and a main player
 * exists, Update resets the local position and LateUpdate turns the indicator toward the player.
 */
using UnityEngine;

public class WindArrow : MonoBehaviour {

    private bool visible;

    public Transform arrowTransform;
    private Vector3 startPos;

    private void OnEnable() {
        GameManager.newGameEvent += newGameEvent;
        GameManager.endGameEvent += endGameEvent;
    }
	
    private void OnDisable() {
        GameManager.newGameEvent -= newGameEvent;
        GameManager.endGameEvent -= endGameEvent;
    }

	/// <summary>
	/// Records arrowTransform's local position, which Update later writes back to this object's own
	/// local position.
	/// </summary>
	public void Setup () {
        startPos = arrowTransform.localPosition;
        Hide();
	}

    private void newGameEvent(GameType gameType, bool firstGame) {
        if (gameType != GameType.Challenges)
            return;

        if (SingletonScript<LevelManager>.i.LevelUsesWind()) {
            Show();
        }
    }

    private void endGameEvent(EndGameType egt, int levelNum) {
        Hide();
    }

	private void Update () {
        if (!visible || SingletonScript<PlayerManager>.i.MainPlayer == null)
            return;
        Vector3 dirToTarget = (transform.position - SingletonScript<PlayerManager>.i.MainPlayer.transform.position);
        dirToTarget.y = 0;
        dirToTarget = dirToTarget.normalized;
        float windForce = SingletonScript<WindForce>.i.Force * 80f;
        float scale = 0.35f;

        // Resets the position each frame to the value recorded in Setup.
        transform.localPosition = startPos;
    }

	private void LateUpdate () {
		if(!visible || SingletonScript<PlayerManager>.i.MainPlayer == null)
			return;
		
		Vector3 lookAheadVec = SingletonScript<PlayerManager>.i.MainPlayer.transform.position - transform.position;
		// Only the vertical difference is kept. Subtracting it gives the player's x and z at this
		// object's own height, so the LookAt below turns the indicator horizontally only.
		lookAheadVec.x = lookAheadVec.z = 0;
		
		transform.LookAt(SingletonScript<PlayerManager>.i.MainPlayer.transform.position - lookAheadVec);
        // After LookAt, applies a -90 degree turn about the local x axis.
        transform.localRotation = transform.localRotation * Quaternion.Euler(-90f, 0, 0);
	}

    public void Show() {
        Utilityx.SetVisibility(transform, true);
        visible = true;
    }

    public void Hide() {
        Utilityx.SetVisibility(transform, false);
        visible = false;
    }
}
