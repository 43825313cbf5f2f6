/*
 * Runs a match: it holds both scores, the game clock, the shot clock, the team with possession and
 * the loaded court scene. It rebroadcasts gameplay happenings as static events for other
 * components: shots, scores, misses, blocks, stuns, possession changes, full dunk power, clock
 * expiry and time, shot or miss bonuses. Update counts the game clock down only while gameOn is
 * true, the game is not paused, the mode uses a clock and gameClockActive is true. Reset and
 * NewGame both leave gameOn and gameClockActive false, so the clock stays still until something
 * sets GameOn and GameClockActive.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class CourtManager : SingletonScript<CourtManager> {
    public static event Action<Player, Ball, ShotType> shootEvent;
    public static event Action<Player, Ball, int, ShotType> scoreEvent;
    public static event Action<Player, Ball, int, ShotType> missEvent;
    public static event Action<Player, Ball> blockEvent;
    public static event Action<Player, Ball> stunEvent;
    public static event Action<int> changeActiveTeamEvent;
    public static event Action<Player> dunkPowerFullEvent;
    public static event Action gameClockExpiredEvent;
    public static event Action<int> addTimeEvent;
    public static event Action<int> addShotsEvent;
    public static event Action<int> addMissesEvent;

    public DunkSpot dunkSpotPrefab;
    public GameObject ballGlowPrefab;

    private bool gameOn  = false;
    public bool GameOn
    {
        get { return gameOn; }
        set { gameOn = value; }
    }

    private Basket rightBasket;
    public Basket RightBasket
    {
        get { return rightBasket; }
    }

    private int playerScore;
    private int opponentScore;

    private float shotClock;
    private float gameClock;
    private bool gameClockActive = false;

    public AudioCrumb buzzerCrumb;
    public AudioCrumb clockTickCrumb;
    public AudioCrumb giveCoinsCrumb;

    private AsyncOperation loadLevelOperation;

    /// <summary>
    /// -1 means no team has possession. NewGame restores it, so the first SetActiveTeam call with a
    /// real team number always counts as a change.
    /// </summary>
    private int activeTeam = -1;
    public int ActiveTeam
    {
        get { return activeTeam; }
        set { activeTeam = value; }
    }
    /// <summary>
    /// Length in seconds that SetActiveTeam and ResetShotClock restore. This class only resets
    /// shotClock and never counts it down.
    /// </summary>
    private float shotClockLength = 18.0f;
    public float ShotClock
    {
        get { return shotClock; }
        set { shotClock = value; }
    }
    public float GameClock
    {
        get { return gameClock; }
        set { gameClock = value; }
    }
    public bool GameClockActive
    {
        get { return gameClockActive; }
        set { gameClockActive = value; }
    }

    void OnEnable()
    {
        Reset();
    }

    public void LoadScene(string levelScene)
    {
        // Copies the LevelManager list so that adding "Locker Room" leaves the shared list
        // unchanged. An unknown name falls back to index 1 of the combined list. For example, with
        // sceneNames {"A","B"} it loads "B", and with a single entry it loads "Locker Room".
        List<string> scenes = new List<string>(SingletonScript<LevelManager>.i.sceneNames);
        scenes.Add("Locker Room");
        if (!scenes.Contains(levelScene))
        {
            Debug.Log("No scene named: " + levelScene);
            levelScene = scenes[1];
        }

        // A loaded court is named "Court (" + scene + ")". A match means that court is already
        // present, so nothing is destroyed or loaded and loadLevelOperation keeps its old value.
        if (Court.current != null && Court.current.transform.name == "Court (" + levelScene + ")")
        {
            // Only load if it's a different court
            return;
        }

        // Destory the old court if it exists
        if (Court.current != null)
        {
            Destroy(Court.current.gameObject);
        }
        if (rightBasket != null)
        {
            Destroy(rightBasket.gameObject);
        }

        // Runs after both Destroy calls so that assets used only by the old court and basket can
        // be released before the new scene arrives.
        Resources.UnloadUnusedAssets();

        // The additive load keeps this manager's scene loaded. The operation is stored so that
        // LoadingScene can report it until isDone.
        loadLevelOperation = Application.LoadLevelAdditiveAsync(levelScene);
        Debug.Log("Loading in " + levelScene + " scene");
    }

    public bool LoadingScene()
    {
        // Returns false if no load was ever started, because the operation is still null.
        return loadLevelOperation != null && !loadLevelOperation.isDone;
    }

    public void Reset()
    {
        gameClockActive = false;
        gameOn = false;
        playerScore = 0;
        opponentScore = 0;
        StopAllCoroutines();
        // The basket is looked up by tag again on each Reset because LoadScene destroys the old
        // one. If no object has the tag, the earlier reference is kept.
        if (GameObject.FindWithTag("Right Basket")) rightBasket = GameObject.FindWithTag("Right Basket").GetComponent<Basket>();
    }

    public void NewGame()
    {
        Reset();

        // Arcade gives 30 seconds and Challenge uses the current level's time. If both flags are
        // set, Challenge wins because it runs second. If neither is set, gameClock keeps its
        // previous value.
        if (SingletonScript<GameManager>.i.ArcadeGame)
        {
            gameClock = 30.0f;
        }
        if (SingletonScript<GameManager>.i.ChallengeGame)
        {
            Level level = SingletonScript<LevelManager>.i.LevelForNum(SingletonScript<GameManager>.i.CurrentLevel);
            gameClock = level.time;
        }

        activeTeam = -1;
        playerScore = 0;
        opponentScore = 0;
    }

    void Update()
    {
        if (!gameOn || SingletonScript<PauseManager>.i.Paused)
        {
            return;
        }

        if (SingletonScript<GameManager>.i.UsesClock() && gameClockActive)
        {
            // Check to see if we crossed into a tick interval
            if (gameClock < 3.1f)
            {
                // start and end bracket this frame's drop, and a tick plays when a whole second is
                // crossed. Below 3.1 only i = 1 to 3 can match. For example, going from 2.02 to
                // 1.99 crosses 2.
                float start = gameClock;
                float end = gameClock - Time.deltaTime * Time.timeScale;
                for (float i = 1; i < 12; i++)
                {
                    if (start > i && end <= i)
                    {
                        // Scales volume from 0 at 16 to 1 at 1. At 2 this gives 14/15 ≈ 0.93, and
                        // at 1 it gives 1.
                        clockTickCrumb.volume = Mathf.InverseLerp(16, 1, i); // getting louder as we get closer to zero
                        clockTickCrumb.Play();
                        break;
                    }
                }
            }

            gameClock -= Time.deltaTime;

            // If we run out of time, end the game
            if (gameClock <= 0)
            {
                buzzerCrumb.PlayAtTimePitch();
                // Clamps the clock at zero for display. Clearing gameClockActive afterwards means
                // the expiry event fires once per run-out, and subscribers still see the clock as
                // active while they run.
                gameClock = 0;

                if (gameClockExpiredEvent != null)
                {
                    gameClockExpiredEvent();
                }

                gameClockActive = false;
            }
        }
    }

    public void AddTime(int seconds)
    {
        // Added without any cap, even after the clock has expired.
        gameClock += seconds;
        SingletonScript<AudioManager>.i.PlayClip(SingletonScript<PowerupManager>.i.addTimeClip, 1, 1);

        if (addTimeEvent != null)
        {
            addTimeEvent(seconds);
        }
    }

    /// <summary>
    /// Only broadcasts the count; this class stores no shot or miss totals.
    /// </summary>
    public void AddShots(int balls)
    {
        if (addShotsEvent != null)
        {
            addShotsEvent(balls);
        }
    }

    public void AddMisses(int misses)
    {
        if (addMissesEvent != null)
        {
            addMissesEvent(misses);
        }
    }

    public void Shoot(Player player, Ball ball, ShotType shotType)
    {
        shootEvent(player, ball, shotType);
    }

    public void Score(Player player, Ball ball, int points, ShotType shotType)
    {
        // Points go to playerScore only for PlayerManager's MainPlayer. Every other player,
        // including a null one, is credited to opponentScore.
        if (player == SingletonScript<PlayerManager>.i.MainPlayer)
        {
            playerScore += points;
        }
        else
        {
            opponentScore += points;
        }

        scoreEvent(player, ball, points, shotType);

        // A null player still scores and raises the event, but skips the basket sway and rim glow.
        if (player)
        {
            player.TargetBasket.ScoreSway();
            player.TargetBasket.AnimateRimGlow();
        }
    }

    public void Miss(Player player, Ball ball, int points, ShotType shotType)
    {
        missEvent(player, ball, points, shotType);
    }

    public void Stun(Player player, Ball ball)
    {
        // Ignored outside a running game, and Block behaves the same way.
        if (!gameOn)
        {
            return;
        }

        if (stunEvent != null)
        {
            stunEvent(player, ball);
        }
    }

    public void Block(Player player, Ball ball)
    {
        if (!gameOn)
        {
            return;
        }

        if (blockEvent != null)
        {
            blockEvent(player, ball);
        }
    }

    public void SetActiveTeam(int teamNum)
    {
        // Repeating the current team neither resets the shot clock nor raises the event.
        if (activeTeam != teamNum)
        {
            activeTeam = teamNum;
            shotClock = shotClockLength;

            if (changeActiveTeamEvent != null)
            {
                changeActiveTeamEvent(teamNum);
            }
        }
    }

    public void DunkPowerFull(Player p)
    {
        if (dunkPowerFullEvent != null)
        {
            dunkPowerFullEvent(p);
        }
    }
	
    public int GetActiveTeam()
    {
        return activeTeam;
    }

    public Player FirstPlayerForTeam(int teamnum)
    {
        // Returns the first match in PlayerManager.Players order, or null if the team has no
        // players.
        foreach (Player p in SingletonScript<PlayerManager>.i.Players)
        {
            if (p.TeamNum == teamnum)
            {
                return p;
            }
        }
        return null;
    }

    public Player SecondPlayerForTeam(int teamnum)
    {
        int teamCount = 0;
        foreach (Player p in SingletonScript<PlayerManager>.i.Players)
        {
            if (p.TeamNum == teamnum)
            {
                // Skips the first match and returns the second, or null if the team has fewer than
                // two players.
                if (teamCount != 0)
                {
                    return p;
                }
                teamCount++;
            }
        }
        return null;
    }

    public Player PushPlayer(Player p)
    {
        foreach (Player hitPlayer in SingletonScript<PlayerManager>.i.Players)
        {
            if (hitPlayer.TeamNum == p.TeamNum)
            {
                continue;
            }

            // A one-shot animation counts as a steal unless the player is taunting, so a taunting
            // opponent can still be pushed.
            bool isSteal = hitPlayer.playerAnimator.PlayingOneShotAnimation() && !hitPlayer.IsTaunting();
            Vector3 toPlayer = p.transform.position - hitPlayer.transform.position;
            // sqrMagnitude < 25 means closer than 5 units. Only opponents who are not stealing or
            // passing qualify, and the first one in list order is returned.
            if (toPlayer.sqrMagnitude < 25 && !isSteal && !hitPlayer.IsPassing())
            {
                return hitPlayer;
            }
        }

        return null;
    }

    public Player PushPlayer(Vector3 position)
    {
        foreach (Player hitPlayer in SingletonScript<PlayerManager>.i.Players)
        {
            Vector3 toPlayer = position - hitPlayer.transform.position;
            // Unlike the overload above, this checks players of every team, and any one-shot
            // animation, taunts included, excludes a player.
            if (toPlayer.sqrMagnitude < 25 && !hitPlayer.playerAnimator.PlayingOneShotAnimation())
            {
                return hitPlayer;
            }
        }

        return null;
    }

    public Coin SpawnCoin()
    {
        return null;
    }

    public void ResetShotClock()
    {
        shotClock = shotClockLength;
    }

    public void EndGame()
    {
        // Leaves scores and gameClockActive as they are, so OurScore and OpponentScore stay
        // readable until the next Reset or NewGame.
        gameOn = false;
        StopAllCoroutines();
    }

    public int OurScore()
    {
        return playerScore;
    }

    public int OpponentScore()
    {
        return opponentScore;
    }
}
