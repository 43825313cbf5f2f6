/*
 * Shows either a cost with an unlock button or a required-level message, depending on the current
 * level. A cached static accessor returns the enabled instance.
 */
using UnityEngine;

public class UnlockScreen : UIScreen {

    public UIButton unlockButton;
    
    public Transform costTransform;
    public Transform requiresTransform;

    public CCText costText;
    public CCText requiresText;

    private static UnlockScreen s_Instance = null;
    /// <summary>
    /// While the cache is empty, each access searches the scene. The getter logs an error and
    /// returns null when no instance exists.
    /// </summary>
    public static UnlockScreen i {
        get {
            if (s_Instance == null) {
                s_Instance = FindObjectOfType(typeof(UnlockScreen)) as UnlockScreen;
                if (s_Instance == null)
                    Debug.Log("Error: There needs to be exactly one UnlockScreen in the scene.");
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
        // The comparison is inclusive. For example, a required level of 3 with a current level of
        // 2 hides the button and shows "Level 3"; a current level of 3 shows the formatted cost.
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
