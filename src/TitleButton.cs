/*
 * Each press plays a sound. Three presses, each within half a second of the one before, toggle big
 * heads and reset the count.
 */
using UnityEngine;

public class TitleButton : MonoBehaviour
{
    float timeOfLastPress;
	int taps;	
	private void ButtonPressed()
    {
        UIManager.i.PlaySound(UISound.AltButton);
        if (Time.timeSinceLevelLoad - timeOfLastPress < .5f)
        {
            taps++;
            timeOfLastPress = Time.timeSinceLevelLoad;
        }
        else
        {
            taps = 1;
            timeOfLastPress = Time.timeSinceLevelLoad;
        }

        if (taps >= 3)
        {
            PlayerManager.i.SetBigHeads(!PlayerManager.i.bigHeads);
            taps = 0;
        }

	}
}
