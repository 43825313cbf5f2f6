/*
 * Loads the challenge level table from a CSV (the cached download if present, else the bundled
 * copy, plus a timed remote fetch that rewrites the cache), tracks the highest unlocked level, and
 * keeps per-level stats in PlayerPrefsx under keys ending in the level index. During a Challenges
 * game, newGameEvent resets the objective flags, scoreEvent sets them against the player's
 * counters, and EndGame then advances the unlocked level, keeps the best score and stars, and
 * uploads through ParseUserManager when logged in. Player data received from ParseUserManager is
 * merged by keeping the larger local or received value per field. The Mode and LevelRequires
 * helpers answer rules for the level GameManager is playing.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System;

public class LevelManager : SingletonScript<LevelManager>{



	/// <summary>
	/// Forms part of the remote file name: 100 requests "Levels100-Android.csv".
	/// </summary>
	public int levelsVersion = 100;
	/// <summary>
	/// Applied to currentLevel after the cached table loads; MaxLevel() is applied after it, so the
	/// smaller of the two ends up as the limit.
	/// </summary>
	public int levelCap = 50;

	public bool unlockAllLevels;

	/// <summary>
	/// Set only by ParseLevel and indexed by zero-based level number; null until a load finishes,
	/// and replaced whole when the remote file arrives.
	/// </summary>
	private Level[] levels;
	public Level[] Levels{
		get{ return levels;}
	}

	public List<string> sceneNames;

	public int debugForceLevel = -1;
	
	/// <summary>
	/// The highest unlocked level, persisted under "CurrentLevel"; EndGame raises it only when this
	/// exact level is completed, and GetLevelData sends one entry for each level below it.
	/// </summary>
	private int currentLevel;
	public int CurrentLevel{
		get{return currentLevel;}
	}

	public Texture2D[] levelImages;

	/// <summary>
	/// Set by scoreEvent once every objective flag is met in a Challenges game, and cleared by
	/// newGameEvent.
	/// </summary>
	private bool completedLevel;
	public bool CompletedLevel{
		get{return completedLevel;}
	}

	private int completedLevelNum = -1;
	public int CompletedLevelNum{
		get {return completedLevelNum;}
	}

	private bool newHighScore;
	public bool NewHighScore{
		get{return newHighScore;}
	}

	/// <summary>
	/// Stars for the current level and the overall star total, both captured by newGameEvent before
	/// play, so they can be compared with what EndGame stores afterwards.
	/// </summary>
	private int previousStars;
	public int PreviousStars{
		get {return previousStars;}
	}

	private int previousStarsTotal;
	public int PreviousStarsTotal{
		get {return previousStarsTotal;}
	}

	private bool loadedLevelsRemotely;
	public bool LoadedLevelsRemotely{
		get{ return loadedLevelsRemotely;}
	}

	public int maxCoinReward = 50;

	//Objectives
	public static event System.Action<ObjectiveType> completedObjectiveEvent;

	private bool hasShownMysteryBox;
	public bool HasShownMysteryBox{
		get{ return hasShownMysteryBox;}
		set{ hasShownMysteryBox = value;}
	}
	/// <summary>
	/// Rolled in newGameEvent with a one-in-three chance, for every game type.
	/// </summary>
	private bool levelShowsMysterBox;
	public bool LevelShowsMysterBox{
		get{ return levelShowsMysterBox;}
	}

	private bool earnedMysteryBox;
	public bool EarnedMysteryBox{
		get{ return earnedMysteryBox;}
		set{ earnedMysteryBox = value;}
	}

	/// <summary>
	/// These subscriptions mirror OnDisable, so a disabled manager gets no score, game or
	/// player-data callbacks.
	/// </summary>
	private void OnEnable(){
		CourtManager.scoreEvent += scoreEvent;
		GameManager.newGameEvent += newGameEvent;
		ParseUserManager.loadedPlayerDataEvent += loadedPlayerDataEvent;
		ParseUserManager.noLevelDataFoundEvent += noLevelDataFoundEvent;
	}

	private void OnDisable(){
		CourtManager.scoreEvent -= scoreEvent;
		GameManager.newGameEvent -= newGameEvent;
		ParseUserManager.loadedPlayerDataEvent -= loadedPlayerDataEvent;
		ParseUserManager.noLevelDataFoundEvent -= noLevelDataFoundEvent;
	}

	public static event System.Action loadedLevelsEvent;

	/// <summary>
	/// Read in Awake so that Start's loaders can clamp the value and read stats up to it.
	/// </summary>
	void Awake(){
		currentLevel = PlayerPrefsx.GetInt("CurrentLevel", 0);
	}

	/// <summary>
	/// Both coroutines start in the same frame and run independently; whichever calls ParseLevel
	/// last decides the levels array, and only the remote one writes the cache file used on the
	/// next launch.
	/// </summary>
	void Start(){

		string filePath = Application.persistentDataPath + "/Levels.csv";
		string stockLevelsPath = Application.streamingAssetsPath + "/Levels.csv";
		StartCoroutine(LoadLevelsFromCache(filePath, stockLevelsPath));

		// With levelsVersion 100 this is levelURL followed by "Levels100-Android.csv?dl=1".
		string address = levelURL + "Levels" + levelsVersion.ToString() + "-Android.csv?dl=1";
		StartCoroutine(LoadLevelsRemotely(filePath, address));

	}

	public string levelURL = "https://levels-host.example/";

	IEnumerator LoadLevelsFromCache(string filePath, string stockLevelsPath){
		
		if(File.Exists(filePath)){
			
			WWW www = new WWW ("file:///" + filePath);
			yield return www;
			if (string.IsNullOrEmpty(www.error))
				ParseLevel (www.text);
			else
				Debug.Log ("WWW error: " + www.error);
		} else {
			//Load the stock levels instead
			WWW www = new WWW ("file:///" + stockLevelsPath);
			yield return www;
			if (string.IsNullOrEmpty(www.error))
				ParseLevel (www.text);
			else
				Debug.Log ("WWW error2: " + www.error);
		}

		// Returns before clamping and loading stats when parsing produced no rows, so currentLevel
		// stays as read from prefs.
		if(levels == null || levels.Length == 0){
			Debug.Log("Parsed zero levels, cache file isn't loading!");
			yield break;
		}

		//Enforce level cap
		if(currentLevel >= levelCap){
			currentLevel = levelCap;
		}
		// Example: prefs hold 60, the cap is 50 and the table has 40 rows; the cap gives 50, then
		// this line gives 40, which equals levels.Length.
		if(currentLevel >= MaxLevel()){
			currentLevel = MaxLevel();
		}

		//Load previous highscores
		for(int i = 0; i < currentLevel + 1; i++){

			// The loop runs up to currentLevel inclusive, and after clamping that can equal
			// levels.Length, so this guard skips that index.
			if(i >= Levels.Length) continue;

			string iStr = i.ToString();

			// A key is the stat name plus the zero-based index, e.g. "HighScore3" for the fourth
			// level; EndGame and loadedPlayerDataEvent write the same keys.
			levels[i].highScore = PlayerPrefsx.GetInt("HighScore" + iStr, 0);
			levels[i].starsEarned = PlayerPrefsx.GetInt("StarsEarned" + iStr, 0);
			levels[i].plays = PlayerPrefsx.GetInt("LevelPlays" + iStr, 0);
			levels[i].totalShotsTaken = PlayerPrefsx.GetInt("TotalShotsTaken" + iStr, 0);
			levels[i].totalShotsMade = PlayerPrefsx.GetInt("TotalShotsMade" + iStr, 0);
			levels[i].longestStreak = PlayerPrefsx.GetInt("LongestStreak" + iStr, 0);
		}
	}

	/// <summary>
	/// Downloads the level CSV, polling once per frame until it is done or 5 seconds of frame time
	/// have passed. Only a finished, error-free text that contains the header replaces levels and
	/// the cache.
	/// </summary>
	IEnumerator LoadLevelsRemotely(string filePath, string address){

		//Load from url
		WWW www = new WWW(address);
		float submitTimeout = 5f;
		// timer adds up Time.deltaTime, so the limit is measured in scaled game time.
		float timer = 0;
		while(timer < submitTimeout && !www.isDone){
			timer += Time.deltaTime;
			yield return null;
		}
		
		// timer < submitTimeout also rejects a download that finished on the frame the limit ran
		// out.
		if(www.error == null && timer < submitTimeout && www.isDone && IsValidFile(www.text)){

			Debug.Log ("Loading levels remotely...");

			ParseLevel(www.text);

			//Save to local cache so we can use it again with our new urls
			File.WriteAllBytes(filePath, System.Text.Encoding.UTF8.GetBytes(www.text));
			// Raised only after a successful remote parse; the cache loader never raises it.
			if(loadedLevelsEvent != null) loadedLevelsEvent();
		} else {

			if(www.error != null){
				Debug.Log("Remote level loading error: " + www.error);
			} else if(www.isDone && !IsValidFile(www.text)){
				Debug.Log("Invalid remote level file!");
			} else {
				Debug.Log("Timeout loading remote levels");
			}
			// On any failure, the levels from the cache load stay in place and
			// loadedLevelsRemotely stays false.
			yield break;
		}

		//Load previous highscores
		for(int i = 0; i < currentLevel + 1; i++){
			
			// The new table may differ in length, so stats are read again from prefs. Unlike the
			// cache loader, this path does not clamp currentLevel first, and this guard skips
			// indexes past the end of the table.
			if(i >= Levels.Length) continue;
			
			string iStr = i.ToString();
			
			levels[i].highScore = PlayerPrefsx.GetInt("HighScore" + iStr, 0);
			levels[i].starsEarned = PlayerPrefsx.GetInt("StarsEarned" + iStr, 0);
			levels[i].plays = PlayerPrefsx.GetInt("LevelPlays" + iStr, 0);
			levels[i].totalShotsTaken = PlayerPrefsx.GetInt("TotalShotsTaken" + iStr, 0);
			levels[i].totalShotsMade = PlayerPrefsx.GetInt("TotalShotsMade" + iStr, 0);
			levels[i].longestStreak = PlayerPrefsx.GetInt("LongestStreak" + iStr, 0);
		}

		loadedLevelsRemotely = true;
	}

	/// <summary>
	/// Merges the stats received for the logged-in player. Each field keeps the larger of the local
	/// and received value, and the result is written back to prefs. levelData must contain all six
	/// keys with at least levelCount entries each, and levels must already hold levelCount rows.
	/// </summary>
	void loadedPlayerDataEvent(string playerId, int levelCount, Dictionary<string, List<int>> levelData){
		// Data for any ID other than the current ParseUserManager FacebookID is ignored.
		if(playerId != ParseUserManager.i.FacebookID) return;
		
		List<int> highScores = levelData["HighScores"];
		List<int> starsEarned = levelData["StarsEarned"];
		List<int> levelPlays = levelData["LevelPlays"];
		List<int> totalShotsTaken = levelData["TotalShotsTaken"];
		List<int> totalShotsMade = levelData["TotalShotsMade"];
		List<int> longestStreaks = levelData["LongestStreaks"];
		
		for(int i = 0; i < levelCount; i++){
			
			string iStr = i.ToString();
			
			levels[i].highScore = Mathf.Max( levels[i].highScore, highScores[i]);
			levels[i].starsEarned = Mathf.Max( levels[i].starsEarned, starsEarned[i]);
			levels[i].plays = Mathf.Max( levels[i].plays, levelPlays[i]);
			levels[i].totalShotsTaken = Mathf.Max( levels[i].totalShotsTaken, totalShotsTaken[i]);
			levels[i].totalShotsMade = Mathf.Max( levels[i].totalShotsMade, totalShotsMade[i]);
			levels[i].longestStreak = Mathf.Max( levels[i].longestStreak, longestStreaks[i]);
			
			PlayerPrefsx.SetInt("HighScore" + iStr, levels[i].highScore);
			PlayerPrefsx.SetInt("StarsEarned" + iStr, levels[i].starsEarned);
			PlayerPrefsx.SetInt("LevelPlays" + iStr, levels[i].plays);
			PlayerPrefsx.SetInt("TotalShotsTaken" + iStr, levels[i].totalShotsTaken);
			PlayerPrefsx.SetInt("TotalShotsMade" + iStr, levels[i].totalShotsMade);
			PlayerPrefsx.SetInt("LongestStreak" + iStr, levels[i].longestStreak);
		}
		
		// The received list length is taken as the unlocked count, because GetLevelData sends one
		// entry per level below currentLevel; the value only ever moves forward.
		int numUnlocked = highScores.Count;
		if(numUnlocked > currentLevel) currentLevel = numUnlocked;
		PlayerPrefsx.SetInt("CurrentLevel", currentLevel);
	}

	/// <summary>
	/// Runs on every score. In a Challenges game with no tutorial showing, it sets each objective
	/// flag once, raising completedObjectiveEvent the first time, and marks the level completed
	/// when all five flags are set.
	/// </summary>
	void scoreEvent(Player player, Ball ball, int points, ShotType shotType){

		//We need to have beaten all the objective criteria in order to finish the level
		if(GameManager.i.GameType != GameType.Challenges) return;

		//Don't "complete" the level while the tutorial is showing
		if(Tutorial.i.Visible) return;

		//Check if we've hit target levels!
		if(completedLevel) return;
		Level levelForNum = LevelForNum(GameManager.i.CurrentLevel);

		// Compares the running court score with the level's NextTarget(); the flag then stays set
		// for the rest of the game.
		if(!beatScore && CourtManager.i.OurScore() >= levelForNum.NextTarget()){
			beatScore = true;
			if(completedObjectiveEvent != null) completedObjectiveEvent(ObjectiveType.Score);
		}

		// Each counter check uses >=, so a requirement of 0 is met on the first score.
		// Requirements of -1 were already marked met in newGameEvent and never raise the event.
		if(!beatShotsInARow && player.ShotsInARow >= levelForNum.shotsInARow){
			beatShotsInARow = true;
			if(completedObjectiveEvent != null) completedObjectiveEvent(ObjectiveType.ShotsInARow);
		}

		if(!beatPerfectShots && player.PerfectShots >= levelForNum.perfectShots){
			beatPerfectShots = true;
			if(completedObjectiveEvent != null) completedObjectiveEvent(ObjectiveType.PerfectShots);
		}

		if(!beatDunks && player.Dunks >= levelForNum.dunks){
			beatDunks = true;
			if(completedObjectiveEvent != null) completedObjectiveEvent(ObjectiveType.Dunks);
		}

		if(!beatPerfectDunks && player.PerfectDunks >= levelForNum.perfectDunks){
			beatPerfectDunks = true;
			if(completedObjectiveEvent != null) completedObjectiveEvent(ObjectiveType.PerfectDunks);
		}

		//Is this the last objective that was needed to complete? =D
		if(beatScore && beatShotsInARow && beatPerfectShots && beatDunks && beatPerfectDunks){
			// From here on, the early return above blocks further objective events until
			// newGameEvent clears the flag.
			completedLevel = true;
			completedLevelNum = GameManager.i.CurrentLevel;
			Debug.Log("Completed Level");
		}
	}

	/// <summary>
	/// Per-game objective flags, reset in newGameEvent and set by scoreEvent.
	/// </summary>
	bool beatScore;
	bool beatShotsInARow;
	bool beatPerfectShots;
	bool beatDunks;
	bool beatPerfectDunks;

	/// <summary>
	/// Resets the mystery box state for every game type. For Challenges it also clears completion,
	/// marks as already met the objectives the level turns off with -1, and records the stars held
	/// before play.
	/// </summary>
	void newGameEvent(GameType gameType, bool firstGame){

		//Mystery box is available for both versus and challenges
		hasShownMysteryBox = false;
		earnedMysteryBox = false;
		levelShowsMysterBox = UnityEngine.Random.Range(0, 3) == 0;

		if(gameType != GameType.Challenges) return;

		completedLevel = false;
		newHighScore = false;

		Level levelForNum = LevelForNum(GameManager.i.CurrentLevel);
		// Score is always an objective; each of the other four starts as met when the level's
		// value is -1.
		beatScore = false;
		beatShotsInARow = levelForNum.shotsInARow == -1;
		beatPerfectShots = levelForNum.perfectShots == -1;
		beatDunks = levelForNum.dunks == -1;
		beatPerfectDunks = levelForNum.perfectDunks == -1;

		// Indexes levels directly, so GameManager's current level must be a valid row here.
		previousStars = levels[GameManager.i.CurrentLevel].starsEarned;
		previousStarsTotal = StarsEarned();
	}

	/// <summary>
	/// Saves the result of a finished Challenges game. It unlocks the next level if the frontier
	/// level was completed, keeps the best score and stars only on completion, always adds the play
	/// and shot stats, and uploads when logged in. Each call counts as one play.
	/// </summary>
	public void EndGame(){

		//We only save things in challenge mode
		if(GameManager.i.GameType != GameType.Challenges) return;

		//Update levels
		if(completedLevel && GameManager.i.CurrentLevel == CurrentLevel){
			// Only completing the frontier level unlocks a new one; replaying an earlier level
			// leaves currentLevel unchanged.
			currentLevel++;
			PlayerPrefsx.SetInt("CurrentLevel", currentLevel);
		}

		//Save High score and stars earned for this level
		int levelNum = GameManager.i.CurrentLevel;

		string levelNumStr = GameManager.i.CurrentLevel.ToString();
		int score = CourtManager.i.OurScore();
		int starsForScore = levels[levelNum].StarsForScore(score);

		int levelHighScore = levels[levelNum].highScore;
		// Compared before the merge below, so a score above the old best is flagged as new even
		// when the level was not completed and the score is not stored.
		newHighScore = score > levelHighScore;

		if(completedLevel){
			levels[levelNum].highScore = Mathf.Max(levels[levelNum].highScore, score);
			levels[levelNum].starsEarned = Mathf.Max(levels[levelNum].starsEarned, starsForScore);
		}

		//Save per level stats
		levels[levelNum].plays++;
		levels[levelNum].totalShotsTaken += PlayerManager.i.MainPlayer.ShotsAttempted;
		levels[levelNum].totalShotsMade += PlayerManager.i.MainPlayer.ShotsMade;
		levels[levelNum].longestStreak = Mathf.Max(levels[levelNum].longestStreak, PlayerManager.i.MainPlayer.MostShotsInARow);
		
		// The best score and stars are written only on completion, while the counters below are
		// written on every call.
		if(completedLevel) PlayerPrefsx.SetInt("HighScore" + levelNumStr, levels[levelNum].highScore);
		if(completedLevel) PlayerPrefsx.SetInt("StarsEarned" + levelNumStr, levels[levelNum].starsEarned);
		PlayerPrefsx.SetInt("LevelPlays" + levelNumStr, levels[levelNum].plays);
		PlayerPrefsx.SetInt("TotalShotsTaken" + levelNumStr, levels[levelNum].totalShotsTaken);
		PlayerPrefsx.SetInt("TotalShotsMade" + levelNumStr, levels[levelNum].totalShotsMade);
		PlayerPrefsx.SetInt("LongestStreak" + levelNumStr, levels[levelNum].longestStreak);

		//Update our data on Parse!
		if(ParseUserManager.i.LoggedIn){
			// The upload covers the levels below currentLevel, including any level that was just
			// unlocked above.
			ParseUserManager.i.SaveUserData(ParseUserManager.i.FacebookID, GetLevelData());
		}
	}

	/// <summary>
	/// When no level data exists remotely for the player, the local stats are uploaded.
	/// </summary>
	void noLevelDataFoundEvent(){
		ParseUserManager.i.SaveUserData(ParseUserManager.i.FacebookID, GetLevelData());
	}

	/// <summary>
	/// Builds six parallel lists in index order, one entry for each level below currentLevel, using
	/// the keys that loadedPlayerDataEvent reads; currentLevel 0 gives six empty lists.
	/// </summary>
	public Dictionary<string, List<int>> GetLevelData(){
		
		Dictionary<string, List<int>> levelData = new Dictionary<string, List<int>>();
		levelData["HighScores"] = new List<int>();
		levelData["StarsEarned"] = new List<int>();
		levelData["LevelPlays"] = new List<int>();
		levelData["TotalShotsTaken"] = new List<int>();
		levelData["TotalShotsMade"] = new List<int>();
		levelData["LongestStreaks"] = new List<int>();
		
		for(int i = 0; i < currentLevel; i++){
			levelData["HighScores"].Add(levels[i].highScore);
			levelData["StarsEarned"].Add(levels[i].starsEarned);
			levelData["LevelPlays"].Add(levels[i].plays);
			levelData["TotalShotsTaken"].Add(levels[i].totalShotsTaken);
			levelData["TotalShotsMade"].Add(levels[i].totalShotsMade);
			levelData["LongestStreaks"].Add(levels[i].longestStreak);
		}
		
		return levelData;
	}

	/// <summary>
	/// Adds up the stars of every parsed level. Before any table has loaded it returns -1, which is
	/// different from zero stars.
	/// </summary>
	public int StarsEarned(){
		int totalStars = 0;
		if(levels == null || levels.Length == 0) return -1;
		
		for(int i = 0; i < levels.Length; i++){
			totalStars += levels[i].starsEarned;
		}
		
		return totalStars;
	}

	/// <summary>
	/// Coin difference between two star counts from 0 to 3. Example: oneStarCoins 10 and
	/// threeStarCoins 30; going from 1 to 3 stars gives 30 - 10 = 20.
	/// </summary>
	public int CoinsForStars(int levelNum, int oldStars, int stars){
		Level levelForNum = LevelForNum(levelNum);
		int[] coins = new int[]{0, levelForNum.oneStarCoins, levelForNum.twoStarCoins, levelForNum.threeStarCoins};
		return coins[stars] - coins[oldStars];
	}

	/// <summary>
	/// For an index at or past the end of the table it logs and returns null; negative indexes are
	/// not checked here.
	/// </summary>
	public Level LevelForNum(int level){
		if(level < levels.Length){
			return levels[level];
		} 
		
		Debug.Log("Level is too big! " + level);
		return null;
	}


	/// Parsing

	private bool IsValidFile(string data){
		// A text counts as valid when it contains the header column name that ParseLevel also
		// skips.
		return data.Contains("Level Number");
	}

	/// <summary>
	/// Splits the CSV on newlines and commas, with no support for quoting. Each row with at least
	/// 20 fields and a non-empty first field other than the header becomes a Level, and the result
	/// replaces the levels array. Example: a row starting "1," gives levelNum 0.
	/// </summary>
	void ParseLevel(string data){

		char[] rowSplitter = new char[] { '\n' };
		char[] fieldSplitter = new char[] { ',' };
		char[] powerUpListSplitter = new char[] { '-' };
		char[] powerupSplitter = new char[] {':'};
		
		List<Level> parsedLevels = new List<Level>();
		string[] records = data.Split(rowSplitter);
		string[] fields;
		
		int rowIndex = 0;
		int fieldLength = 20;
		
		foreach (string record in records){
			rowIndex++;
			// Splitting into at most 21 pieces keeps everything after the 20th comma in one
			// trailing piece, which is not read.
			fields = record.Split(fieldSplitter, fieldLength +1);
			
			if (fields.Length >= fieldLength && fields[0] != string.Empty && fields[0] != "Level Number"){
				
				Level l = new Level();
				
				// Level numbers in the CSV start at 1.
				l.levelNum = Utilityx.ParseInt(fields[0]) - 1;
				l.levelScene = fields[1];
				l.time = Utilityx.ParseInt(fields[2]);
				l.shots = Utilityx.ParseInt(fields[3]);
				l.misses = Utilityx.ParseInt(fields[4]);
				l.shootingSpotsName = fields[5];
				l.shotsInARow = Utilityx.ParseInt(fields[6]);
				l.perfectShots = Utilityx.ParseInt(fields[7]);
				l.dunks = Utilityx.ParseInt(fields[8]);
				l.perfectDunks = Utilityx.ParseInt(fields[9]);
				l.windStrength = Utilityx.ParseFloat(fields[10]);
				l.oneStarScore = Utilityx.ParseInt(fields[11]);
				l.twoStarScore = Utilityx.ParseInt(fields[12]);
				l.threeStarScore = Utilityx.ParseInt(fields[13]);
				// Coins come from columns 15 to 17; column 14, between the score and coin columns,
				// holds the power-up list parsed below.
				l.oneStarCoins = Utilityx.ParseInt(fields[15]);
				l.twoStarCoins = Utilityx.ParseInt(fields[16]);
				l.threeStarCoins = Utilityx.ParseInt(fields[17]);
				l.playOnAmount = Utilityx.ParseInt(fields[18]);
				l.hint = fields[19];

				// Column 14 is a dash-separated list of name:amount pairs, e.g.
				// "multiplier2x:3-extratime:1" gives two PowerUps; every pair needs its colon.
				string[] powerUpsStr = fields[14].Split(powerUpListSplitter);
				foreach(var puStr in powerUpsStr){
					string[] nameAndAmount = puStr.Split(powerupSplitter, 2);
					l.powerUps.Add(new PowerUp(PowerUpForStr(nameAndAmount[0]), Utilityx.ParseInt(nameAndAmount[1])));
				}

				parsedLevels.Add(l);
			}
		}
		Debug.Log("Loaded levels: " + parsedLevels.Count + " Level cap: " + levelCap);
		levels = parsedLevels.ToArray();
	}

	/// <summary>
	/// Maps a CSV power-up name to its type; an unknown name logs an error and falls back to
	/// Multiplier2X.
	/// </summary>
	private PowerUpType PowerUpForStr(string s){
		if(s == "regular") return PowerUpType.None;
		if(s == "multiplier2x") return PowerUpType.Multiplier2X;
		if(s == "multiplier4x") return PowerUpType.Multiplier4X;
		if(s == "multiplier6x") return PowerUpType.Multiplier6X;
		if(s == "multiplier8x") return PowerUpType.Multiplier8X;
		if(s == "extratime") return PowerUpType.ExtraTime;
		if(s == "dunkpower") return PowerUpType.DunkPower;
		Debug.LogError("No PU type named: " + s);
		return PowerUpType.Multiplier2X;
	}

	public bool ModeUsesScore(){
		return true;
	}

	public bool ModeUsesDunkBar(){
		return true;
	}
	
	public bool ModeUsesSteal(){
		return false;
	}

	public bool ModeUsesTauntOnly(){
		return true;
	}

	public bool ModeUsesLimitedBalls(){
		// These checks read the level GameManager is playing through the singleton; a level value
		// of 0 or less turns the rule off.
		Level lvl = SingletonScript<LevelManager>.i.LevelForNum(SingletonScript<GameManager>.i.CurrentLevel);
		return lvl.shots > 0;
	}

	public bool ModeUsesMisses(){
		Level lvl = SingletonScript<LevelManager>.i.LevelForNum(SingletonScript<GameManager>.i.CurrentLevel);
		return lvl.misses > 0;
	}

	public bool LevelRequiresShotsInARow(){
		Level lvl = SingletonScript<LevelManager>.i.LevelForNum(SingletonScript<GameManager>.i.CurrentLevel);
		return lvl.shotsInARow > 0;
	}

	public bool LevelRequiresPerfectShots(){
		Level lvl = SingletonScript<LevelManager>.i.LevelForNum(SingletonScript<GameManager>.i.CurrentLevel);
		return lvl.perfectShots > 0;
	}

	public bool LevelRequiresDunks(){
		Level lvl = SingletonScript<LevelManager>.i.LevelForNum(SingletonScript<GameManager>.i.CurrentLevel);
		return lvl.dunks > 0;
	}

	public bool LevelRequiresPerfectDunks(){
		Level lvl = SingletonScript<LevelManager>.i.LevelForNum(SingletonScript<GameManager>.i.CurrentLevel);
		return lvl.perfectDunks > 0;
	}

	public bool LevelUsesWind(){
		Level lvl = SingletonScript<LevelManager>.i.LevelForNum(SingletonScript<GameManager>.i.CurrentLevel);
		// Wind counts only above 0.01, so tiny parsed values act as no wind.
		return lvl.windStrength > 0.01f;
	}

	public bool ModeUsesClock(){
		Level lvl = SingletonScript<LevelManager>.i.LevelForNum(SingletonScript<GameManager>.i.CurrentLevel);
		return lvl.time > 0;
	}

	public bool ModeUsesShotClock(){
		return false;
	}

	/// <summary>
	/// Linear search through the inspector list; returns -1 when the name is absent.
	/// </summary>
	public int SceneNumForName(string s){
		for (int i = 0; i < sceneNames.Count; i++){
			if(sceneNames[i] == s) return i;
		}
		return -1;
	}

	/// <summary>
	/// Courts 1 to 4 unlock at each tenth level reached; e.g. currentLevel 25 unlocks courts 0, 1
	/// and 2. Any other index stays locked.
	/// </summary>
	public bool CourtUnlocked(int levelNum){

		if(levelNum == 0) return true;
		if(levelNum == 1) return SingletonScript<LevelManager>.i.CurrentLevel >= 10;
		if(levelNum == 2) return SingletonScript<LevelManager>.i.CurrentLevel >= 20;
		if(levelNum == 3) return SingletonScript<LevelManager>.i.CurrentLevel >= 30;
		if(levelNum == 4) return SingletonScript<LevelManager>.i.CurrentLevel >= 40;

		return false;
	}

	public int ClampedCurrentLevel(){
		return Mathf.Clamp(currentLevel, 0, levels.Length + 1);
	}

	/// <summary>
	/// The number of rows in the table, which the cache loader uses as the ceiling for
	/// currentLevel.
	/// </summary>
	public int MaxLevel(){
		return levels.Length;
	}
}
