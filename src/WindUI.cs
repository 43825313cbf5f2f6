/*
 * Displays the wind value reported by WindForce.newWindForceEvent while this object is enabled.
 * The text shows the absolute value to two decimals, the arrows mirror on x to show the sign, and
 * the text grows as the wind gets stronger. Show restores the original position and makes the
 * display visible; Hide conceals it.
 */
using UnityEngine;

public class WindUI : SingletonScript<WindUI> {

    private bool visible;
    public CCText textMesh;

    public Transform arrowTransform;
    public Transform arrowTransform2;

    private Vector3 arrowStartScale1;
    private Vector3 arrowStartScale2;
    private Vector3 textStartScale;

    private Vector3 startPos;

    private void OnDisable() {
        WindForce.newWindForceEvent -= newWindForceEvent;
    }

    private void OnEnable() {
        WindForce.newWindForceEvent += newWindForceEvent;
    }
	
    private void Awake() {
        Hide();
        startPos = transform.localPosition;
        textStartScale = textMesh.transform.localScale;
        arrowStartScale1 = arrowTransform.localScale;
        arrowStartScale2 = arrowTransform2.localScale;
    }

    private void newWindForceEvent(float force) {
        // A wind of exactly zero takes the else branch, so the arrows appear mirrored.
        textMesh.Text = Mathf.Abs(force).ToString("0.00");
        if (force > 0) {
            arrowTransform.localScale = arrowStartScale1;
            arrowTransform2.localScale = arrowStartScale2;
        } else {
            arrowTransform.localScale = new Vector3(-arrowStartScale1.x, arrowStartScale1.y, arrowStartScale1.z);
            arrowTransform2.localScale = new Vector3(-arrowStartScale2.x, arrowStartScale2.y, arrowStartScale2.z);
        }
        // Text scale grows from 1 to 1.6 times its original size as the absolute wind goes from 0
        // to 10, clamped above. For example, a wind of -5 shows "5.00" with mirrored arrows at 1.3
        // times scale.
        textMesh.transform.localScale = textStartScale * Mathf.Lerp(1f, 1.6f, Mathf.InverseLerp(0f, 10f, Mathf.Abs(force)));
    }

    public void Show(bool offset) {
        // Resets the position recorded in Awake before revealing the display.
        transform.localPosition = startPos;
        Utilityx.SetVisibility(transform, true);
        visible = true;
    }

    public void Hide() {
        Utilityx.SetVisibility(transform, false);
        visible = false;
    }

}
