/*
 * A settings dialog with toggles for graphics quality, Facebook access and music, plus tutorial
 * and done actions. Show reveals the dialog and its child buttons, then fills each label from the
 * current state of QualityManager, ParseUserManager and MusicManager. Each press handler plays the
 * button sound, flips the matching setting and rewrites that label, so the labels track the live
 * state. The dialog starts hidden from Awake.
 */
using UnityEngine;
using System.Collections;

public class SettingsUI : SingletonScript<SettingsUI>
{
    private bool visible;

    public bool Visible { get { return visible; } }

    void Awake()
    {
        Hide();
    }

    /// <summary>
    /// Child buttons are shown first, then visibility and colliders are turned on for the whole
    /// hierarchy. Finally the dialog's scale animates in.
    /// </summary>
    public void Show()
    {
        UIButton[] buttons = GetComponentsInChildren<UIButton>();

        foreach(UIButton button in buttons) {
            button.Show();
        }

        Utilityx.SetVisibility(transform, true);
        Utilityx.SetCollider(transform, true);
        visible = true;

        SingletonScript<UIManager>.i.showDialog.Play();

        // Set the text appropriately
        transform.Find("Dialog/Graphics/Text").GetComponent<CCText>().Text = "GRAPHICS: " + StringForQuality(QualitySettings.GetQualityLevel());
        transform.Find("Dialog/Facebook/Text").GetComponent<CCText>().Text = "FACEBOOK: " + (SingletonScript<ParseUserManager>.i.UserHasGivenAccess ? "ON" : "OFF");
        transform.Find("Dialog/Music/Text").GetComponent<CCText>().Text = "MUSIC: " + (SingletonScript<MusicManager>.i.MusicOn ? "ON" : "OFF");

        // When the highest available level is 1 or lower, there is nothing above MED to switch to.
        // The label is pinned to MED and the graphics button stops taking input.
        if(SingletonScript<QualityManager>.i.GetHighestQuality() <= 1) {
            transform.Find("Dialog/Graphics/Text").GetComponent<CCText>().Text = "GRAPHICS: MED";
            transform.Find("Dialog/Graphics").GetComponent<UIButton>().SetAcceptsInput(false);
        }

        var berp = BerpIn.BerpInTransform(transform, .25f, .7f);
        // Leaves the z scale alone so only x and y animate.
        berp.scaleZ = false;
    }

    public void Hide()
    {
        UIButton[] buttons = GetComponentsInChildren<UIButton>();

        foreach(UIButton button in buttons) {
            button.Hide();
        }

        Utilityx.SetVisibility(transform, false);
        Utilityx.SetCollider(transform, false);
        visible = false;
    }

    /// <summary>
    /// Flips between level 1, which reads MED, and the highest level QualityManager reports.
    /// HighQuality records which of the two is active.
    /// </summary>
    private void QualityPressed()
    {
        SingletonScript<UIManager>.i.PlaySound(UISound.MainButton);

        if(SingletonScript<QualityManager>.i.HighQuality) {
            QualitySettings.SetQualityLevel(1);
            SingletonScript<QualityManager>.i.HighQuality = false;
        }
        else {
            QualitySettings.SetQualityLevel(SingletonScript<QualityManager>.i.GetHighestQuality());
            SingletonScript<QualityManager>.i.HighQuality = true;
        }

        transform.Find("Dialog/Graphics/Text").GetComponent<CCText>().Text = "GRAPHICS: " + StringForQuality(QualitySettings.GetQualityLevel());
    }

    private void FacebookPressed()
    {
        SingletonScript<UIManager>.i.PlaySound(UISound.MainButton);

        // Inverts UserHasGivenAccess and lets ParseUserManager act on the new value.
        if(SingletonScript<ParseUserManager>.i.UserHasGivenAccess) {
            SingletonScript<ParseUserManager>.i.UserHasGivenAccess = false;
        }
        else {
            SingletonScript<ParseUserManager>.i.UserHasGivenAccess = true;
        }

        transform.Find("Dialog/Facebook/Text").GetComponent<CCText>().Text = "FACEBOOK: " + (SingletonScript<ParseUserManager>.i.UserHasGivenAccess ? "ON" : "OFF");
    }

    private void MusicPressed()
    {
        SingletonScript<UIManager>.i.PlaySound(UISound.MainButton);

        SingletonScript<MusicManager>.i.Toggle();
        transform.Find("Dialog/Music/Text").GetComponent<CCText>().Text = "MUSIC: " + (SingletonScript<MusicManager>.i.MusicOn ? "ON" : "OFF");
    }

    private void TutorialPressed()
    {
        SingletonScript<UIManager>.i.PlaySound(UISound.MainButton);
        StartCoroutine("LaunchTutorial");
    }

    /// <summary>
    /// Waits for the swipe to black to finish before resetting the tutorial and reloading the
    /// "Main" scene.
    /// </summary>
    private IEnumerator LaunchTutorial()
    {
        yield return SingletonScript<Swiper>.i.SwipeToBlack();
        SingletonScript<Fader>.i.Show();
        SingletonScript<Tutorial>.i.Reset();
        Application.LoadLevel("Main");
    }

    private void DonePressed()
    {
        SingletonScript<UIManager>.i.PlaySound(UISound.MainButton);
        Hide();
        SingletonScript<TitleManager>.i.ShowMainMenu();
    }

    /// <summary>
    /// Maps quality levels 0 and 1 to MED and every other level to HIGH.
    /// </summary>
    private string StringForQuality(int q)
    {
        if(q == 0 || q == 1) return "MED";
        else return "HIGH";
    }
}
