/*
 * A UIScreen subclass found through the static accessor i, which keeps one cached instance.
 * OnEnable stores the enabled screen in the cache and OnDisable clears it. While the cache is
 * empty, i searches the scene instead.
 */
using UnityEngine;
using System.Collections;

public class PostGameScreen : UIScreen {
    public CCText headerTex;

    public Transform[] arrowTransforms;

    public Transform challengesTransform;
    public Transform coinsEarnedTransform;
    public Transform highScoreTransform;
    public Transform endGameViewTransform;

    public Transform endGameTransform;
    private Transform arcadeTransform;

    private static PostGameScreen s_Instance = null;
    /// <summary>
    /// Looks the screen up lazily. If no PostGameScreen is active, i logs an error and returns
    /// null, and it searches again on the next access.
    /// </summary>
    public static PostGameScreen i {
        get {
            if (s_Instance == null) {
                s_Instance = FindObjectOfType(typeof(PostGameScreen)) as PostGameScreen;
                if (s_Instance == null)
                    Debug.Log("Error: There needs to be exactly one PostGameScreen in the scene.");
            }
            return s_Instance;
        }
    }

    /// <summary>
    /// Clearing the cache on disable keeps i from returning an inactive screen.
    /// </summary>
    private void OnDisable() {
        s_Instance = null;
    }

    private void OnEnable() {
        s_Instance = this;
    }

    public override void Show() {
        base.Show();
    }

    /// <summary>
    /// After half a second it makes the challenges group visible and staggers a berp-in animation
    /// over that group's children.
    /// </summary>
    private IEnumerator ShowHelper(float endScore) {
        yield return new WaitForSeconds(0.5f);
        Utilityx.SetVisibility(challengesTransform, true);
        BerpIn.BerpInChildren(challengesTransform.transform, 0.3f, 0.02f, 0.2f);
    }
}
