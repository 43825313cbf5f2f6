/*
 * Holds inspector settings for a title manager, game type, level number and level name, but
 * defines no behaviour.
 */
using UnityEngine;

public class AutoLauncher : MonoBehaviour {

    public TitleManager tm;
    public GameType gameType;
    public int levelNum = 1;
    public string levelName = "Rucker Park";

}
