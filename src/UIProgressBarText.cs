/*
 * Counts a number label toward the parent bar's displayed size as a percentage, at 90 units per
 * second. It shows the truncated count times numberMultiplier in "n0" format, plus additionalText.
 * It also slides the label's x from -0.42 to -0.078 with the bar. For example, a size of 0.5 with
 * a multiplier of 10 shows 500.
 */
using UnityEngine;

public class UIProgressBarText : MonoBehaviour {

    public UIProgressBar parentBar;
    public float numberMultiplier;
    public CCText text;
    public string additionalText = string.Empty;
    private float visibleAmount;

    private void Update() {
        float realAmount = parentBar.VisibleSize * 100;
        if (visibleAmount != realAmount) {
            float speed = 90;
            visibleAmount = Mathf.MoveTowards(visibleAmount, realAmount, Time.deltaTime * speed);
        }
        text.Text = (((int)visibleAmount) * numberMultiplier).ToString("n0") + additionalText;
        transform.localPosition = new Vector3(Mathf.Lerp(-0.42f, -0.078f, parentBar.VisibleSize), transform.localPosition.y, transform.localPosition.z);
    }
}
