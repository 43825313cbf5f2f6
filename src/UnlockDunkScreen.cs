/*
 * An unlock dialog found through the static accessor i, which caches the enabled instance and
 * clears it on disable. Show compares the current level with the required level. If the player has
 * reached it, Show displays the cost and the unlock button. Otherwise it shows "Level N" and hides
 * the button.
 */
using UnityEngine;

public class UnlockDunkScreen : UIScreen {

    public UIButton unlockButton;
    public UIButton previewButton;
    
    public Transform costTransform;
    public Transform requiresTransform;

    public CCText costText;
    public CCText requiresText;

    private static UnlockDunkScreen s_Instance = null;
    /// <summary>
    /// Searches the scene only while the cache is empty. If nothing is found, it logs an error and
    /// returns null.
    /// </summary>
    public static UnlockDunkScreen i {
        get {
            if (s_Instance == null) {
                s_Instance = FindObjectOfType(typeof(UnlockDunkScreen)) as UnlockDunkScreen;
                if (s_Instance == null)
                    Debug.Log("Error: There needs to be exactly one UnlockDunkScreen in the scene.");
            }
            return s_Instance;
        }
    }

    private void OnDisable() {
        s_Instance = null;
    }

    private void OnEnable() {
        s_Instance = this;
    }

    public void Show(int cost, int level) {
        // Reaching the level exactly counts. For example, with level 5 required, a current level
        // of 5 shows the cost and a current level of 4 shows "Level 5".
        if (SingletonScript<LevelManager>.i.CurrentLevel >= level) {
            Utilityx.SetVisibility(costTransform, true);
            Utilityx.SetVisibility(requiresTransform, false);
            costText.Text = cost.ToString("n0");
            unlockButton.Show();
        } else {
            Utilityx.SetVisibility(costTransform, false);
            Utilityx.SetVisibility(requiresTransform, true);
            requiresText.Text = "Level " + level.ToString();
            unlockButton.Hide();
        }
    }
}
