/*
 * A screen that slides in with a message and hides itself after about three and a half seconds.
 * The static i property finds the scene's instance on first use and logs an error if none exists.
 * OnEnable and OnDisable keep that cached reference current.
 */
using UnityEngine;
using System.Collections;

public class ShootingUI : UIScreen
{
    private static ShootingUI s_Instance = null;
    public static ShootingUI i
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = FindObjectOfType(typeof (ShootingUI)) as ShootingUI;
                if (s_Instance == null)
                    Debug.Log("Error: There needs to be exactly one ShootingUI in the scene.");
            }
            return s_Instance;
        }
    }

    public CCText bodyText;
    public Renderer coinRenderer;

    void OnDisable()
    {
        s_Instance = null;
    }

    void OnEnable()
    {
        s_Instance = this;
    }

    public override void Awake()
    {
        base.Awake();
        coinRenderer.gameObject.SetActive(false);

    }

    /// <summary>
    /// Restarts the hide timer on every call, so a new message gets a full three seconds.
    /// </summary>
    public void Show(string text)
    {
        base.Show();
        bodyText.Text = text;
        SlideIn.SlideInTransform(transform, .5f, Vector3.up * -.7f);
        StopCoroutine("HideHelper");
        StartCoroutine("HideHelper");
    }

    /// <summary>
    /// Stopping HideHelper here keeps an earlier pending fade from running after a manual hide.
    /// </summary>
    public override void Hide()
    {
        base.Hide();
        StopCoroutine("HideHelper");
    }

    /// <summary>
    /// Waits 3 seconds, fades the children from white to transparent over 0.4 seconds, then hides
    /// just after the fade ends.
    /// </summary>
    private IEnumerator HideHelper()
    {
        yield return new WaitForSeconds(3f);
        FadeColor.FadeChildren(transform, .4f, Color.white, Colorx.transparentWhite, 0f);
        yield return new WaitForSeconds(.42f);
        Hide();
    }
}
