/*
 * Generates a sideways wind each time a player is given the ball, during games that allow wind.
 * Enabled objects subscribe to GameManager's game and ball events. A new game sets shouldRun,
 * unless it is Challenges on a windless level or Arcade below Hard difficulty. Each ball hand-off
 * then draws a new wind and raises newWindForceEvent. Game end stops the wind and zeroes the
 * force.
 */
using System;
using UnityEngine;

public class WindForce : SingletonScript<WindForce> {

    /// <summary>
    /// Listeners receive the raw wind value at each ball hand-off, but the stored force at a new
    /// game; the two differ by a factor of 0.058.
    /// </summary>
    public static event Action<float> newWindForceEvent;

    private Vector3 forceVec;
    public Vector3 ForceVec {
        get {
            return forceVec;
        }
    }

    private float force;

    public float Force {
        get {
            return force;
        }
    }

    private bool shouldRun;
    
    private void OnEnable() {
        GameManager.newGameEvent += newGameEvent;
        GameManager.endGameEvent += endGameEvent;
        GameManager.givePlayerBallEvent += givePlayerBallEvent;
    }
	
    private void OnDisable() {
        GameManager.newGameEvent -= newGameEvent;
        GameManager.endGameEvent -= endGameEvent;
        GameManager.givePlayerBallEvent -= givePlayerBallEvent;
    }

    private void newGameEvent(GameType gameType, bool firstGame) {
        if (gameType == GameType.Challenges && !SingletonScript<LevelManager>.i.LevelUsesWind()) {
            return;//if not challenges with wind, don't run
        }
        if (gameType == GameType.Arcade && SingletonScript<GameManager>.i.GameDifficulty != GameDifficulty.Hard)
            return;//if hard arcade, run
        // Game types other than Challenges and Arcade always run.
        shouldRun = true;
        if(newWindForceEvent != null)
            newWindForceEvent(force);
    }

    private void givePlayerBallEvent(Player p, Ball b) {
        if (!shouldRun)
            return;
        Basket targetBasket = p.TargetBasket;
        // Only the horizontal direction from player to rim is kept, so the wind stays level.
        Vector3 dirToTarget = targetBasket.RimCenterPosition() - p.transform.position;
        dirToTarget.y = 0;
        dirToTarget = dirToTarget.normalized;

        float randomWind = UnityEngine.Random.Range(-10f, 10);
        if (SingletonScript<GameManager>.i.GameType == GameType.Challenges) {
            Level curLevel = SingletonScript<LevelManager>.i.LevelForNum(SingletonScript<GameManager>.i.CurrentLevel);
            // Challenges use the level's windStrength scaled by 0.1. For example, a windStrength
            // of 20 gives a range of -2 to 2.
            randomWind = UnityEngine.Random.Range(-curLevel.windStrength, curLevel.windStrength) * 0.1f;
        }

        // For example, a wind value of 5 gives a force of 0.29. Crossing up with the shot
        // direction gives a horizontal vector perpendicular to the shot, scaled by force.
        force = randomWind * 0.058f;
        forceVec = Vector3.Cross(Vector3.up, dirToTarget) * force;
        if (newWindForceEvent != null)
            newWindForceEvent(randomWind);
    }
    
    private void endGameEvent(EndGameType egt, int levelNum) {
        shouldRun = false;
        force = 0f;
        forceVec = Vector3.zero;
    }
}
