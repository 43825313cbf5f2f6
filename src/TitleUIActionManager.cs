/*
 * Holds the title-menu button handlers. Each plays a click sound where it does and then switches
 * screens through TitleManager, UIScreen and the screen singletons. Most play handlers stop the
 * camera pan and hide every title screen before showing their own. Arcade and tournament play also
 * send a "Selected Play" analytics event with the coin count, access flag and outfit IDs.
 */
using UnityEngine;

public class TitleUIActionManager : MonoBehaviour
{
    private void RosterPressed()
    {
        // The state is only changed when the store is not already showing, so a repeated press
        // plays no sound.
        if (TitleManager.i.state != MenuState.Store)
        {
            UIManager.i.PlaySound(UISound.MainButton);
            TitleManager.i.SetState(MenuState.Store);
        }
    }

    void BackPressed()
    {
        UIManager.i.backButtonCrumb.Play();
        // FindObjectOfType finds only active objects. When none is found, the stored title object
        // is reactivated here and the game object is deactivated at the end.
        if (FindObjectOfType(typeof(TitleManager)) == null)
        {
            GameObject titleManagerObject = GameManager.i.titleManager;
            GameManager game = GameManager.i;
            titleManagerObject.SetActive(true);
            // If level select is hidden, the title goes straight to it; if it is showing, it is
            // closed and the title menu is launched instead.
            if (LevelSelectScreen.i.Visible == false)
            {
                titleManagerObject.GetComponent<TitleManager>().LaunchToLevelSelect();
            }
            else
            {
                LevelSelectScreen.i.Hide();
                titleManagerObject.GetComponent<TitleManager>().Launch(false);
            }
            game.gameObject.SetActive(false);
        }
        else
        {
            TitleManager.i.ShowMainMenu();
        }
    }

    void ShowGameTypes()
    {
        ArcadeScreen.i.Hide();
        UIScreen.Show("Arcade Games Menu");
    }

    void PlayArcadePressed()
    {
        UIManager.i.PlaySound(UISound.MainButton);
        TitleManager.i.StopCameraPan();
        TitleManager.i.HideAllScreens();
        ArcadePlayScreen.i.Show();

        CharacterManager c = CharacterManager.i;
        // Every value is turned into a string because the event takes a string-to-string
        // dictionary.
        var dict = new System.Collections.Generic.Dictionary<string, string>();
        dict["CoinCount"] = CurrencyManager.i.Amount.ToString();
        dict["Facebook"] = ParseUserManager.i.UserHasGivenAccess.ToString();
        dict["Profile"] = c.SelectedProfileID.ToString();
        dict["Body"] = c.SelectedBodyID.ToString();
        dict["Jersey"] = c.SelectedJerseyID.ToString();
        dict["Shorts"] = c.SelectedShortsID.ToString();
        dict["Shoes"] = c.SelectedShoesID.ToString();
        // Basketball records BaseBallPoints rather than a selected item ID.
        dict["Basketball"] = StoreManager.i.BaseBallPoints().ToString();

        Analytics.TrackEvent("Selected Play", dict);
    }

    void PlayDefenderPressed()
    {
        UIManager.i.PlaySound(UISound.MainButton);
        TitleManager.i.StopCameraPan();
        TitleManager.i.HideAllScreens();
        UIScreen.Hide("Arcade Games Menu");
        // Defender opens the store screen for GameType.Defender rather than starting a game
        // directly.
        StoreScreen.i.Show(true, GameType.Defender, -1);
    }

    void PlayTournamentPressed()
    {
        UIManager.i.PlaySound(UISound.MainButton);
        TitleManager.i.StopCameraPan();
        TitleManager.i.HideAllScreens();
        UIScreen.Hide("Arcade Games Menu");
        // Tournament goes through level select, then logs the same "Selected Play" event as arcade
        // play.
        LevelSelectScreen.i.Show(-1, false, true);

        CharacterManager c = CharacterManager.i;
        var dict = new System.Collections.Generic.Dictionary<string, string>();
        dict["CoinCount"] = CurrencyManager.i.Amount.ToString();
        dict["Facebook"] = ParseUserManager.i.UserHasGivenAccess.ToString();
        dict["Profile"] = c.SelectedProfileID.ToString();
        dict["Body"] = c.SelectedBodyID.ToString();
        dict["Jersey"] = c.SelectedJerseyID.ToString();
        dict["Shorts"] = c.SelectedShortsID.ToString();
        dict["Shoes"] = c.SelectedShoesID.ToString();
        dict["Basketball"] = StoreManager.i.BaseBallPoints().ToString();

        Analytics.TrackEvent("Selected Play", dict);
    }

    void PlayMultiplayerPressed()
    {
        UIManager.i.PlaySound(UISound.MainButton);
        // Multiplayer leaves the camera pan running, unlike the other play handlers.
        TitleManager.i.HideAllScreens();
        UIScreen.Hide("Arcade Games Menu");
        MultiplayerStartScreen.i.Show();
    }

    void StorePressed()
    {
        UIManager.i.PlaySound(UISound.MainButton);
        TitleManager.i.SetState(MenuState.Store);
    }

    void SettingsPressed()
    {
        UIManager.i.PlaySound(UISound.MainButton);
        TitleManager.i.HideAllScreens();
        SettingsUI.i.Show();
    }

    void MoreInfoPressed()
    {
        UIManager.i.PlaySound(UISound.MainButton);
        AdManager.i.ShowMoreApps();
    }

    void FacebookPressed()
    {
        UIManager.i.PlaySound(UISound.MainButton);
        // Both flags are set to true before login, which marks the user as already asked and as
        // having granted access.
        ParseUserManager.i.HasAskedUserForAccess = true;
        ParseUserManager.i.UserHasGivenAccess = true;
        ParseUserManager.i.LoginUser();
    }
}
