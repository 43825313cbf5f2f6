/*
 * Shows a head with a speech bubble that types out a message. TalkHelper pops the head in and
 * fades and pops the bubble in. It then reveals the message one character every 0.05 s while
 * ShakeHeadHelper rocks the head. Afterwards it restores the head's rest rotation, holds for 1.3
 * s, fades both parts out, and hides them.
 */
using UnityEngine;
using System.Collections;

public class TalkingHead : SingletonScript<TalkingHead> {

	public Transform headTransform;
	public Transform bubbleTransform;

	public CCText text;

    private Quaternion headStartRot;
	
	/// <summary>
	/// Captures the head's rest rotation before anything rotates it; both the shake and the reset
	/// depend on it.
	/// </summary>
	void Awake () {
        headStartRot = headTransform.localRotation;
		Utilityx.SetVisibility(headTransform, false);
		Utilityx.SetVisibility(bubbleTransform, false);
	}

    /// <summary>
    /// Returns the coroutine so callers can yield until the whole talk finishes.
    /// </summary>
    public Coroutine Talk(string message) {
        return StartCoroutine(TalkHelper(message));
    }

    private IEnumerator TalkHelper(string message) {
        Utilityx.SetVisibility(headTransform, true);
        BerpIn.BerpInTransform(headTransform, 0.3f, 0.5f);
        FadeColor.FadeChildren(bubbleTransform, 0.8f, Colorx.transparentWhite, Color.white, 0);
        yield return new WaitForSeconds(0.5f);
        // Started by name so that the StopCoroutine call with the same name below can end this
        // endless loop.
        StartCoroutine("ShakeHeadHelper");
        Utilityx.SetVisibility(bubbleTransform, true);
        BerpIn.BerpInTransform(bubbleTransform, 0.3f, 0.5f);
        text.Text = string.Empty;
        yield return new WaitForSeconds(0.2f);
        // The loop runs up to and including Length, so the final step shows the whole string. For
        // "Hi", it shows "", "H" and "Hi", taking 3 × 0.05 s.
        for (int i = 0; i <= message.Length; i++) {
            text.Text = message.Substring(0, i);
            yield return new WaitForSeconds(0.05f);
        }
        StopCoroutine("ShakeHeadHelper");
        // The shake stops wherever it is mid-tilt, so the rest rotation is restored explicitly.
        headTransform.localRotation = headStartRot;
        yield return new WaitForSeconds(1.3f);
        text.Text = string.Empty;
        FadeOut.FadeOutChildren(headTransform, 0.3f, 0);
        FadeOut.FadeOutChildren(bubbleTransform, 0.3f, 0);
        yield return new WaitForSeconds(0.3f);
        Utilityx.SetVisibility(headTransform, false);
        Utilityx.SetVisibility(bubbleTransform, false);
    }

    /// <summary>
    /// Loops forever, tilting the head from 0 to 3 degrees about local z over 0.1 s and back again,
    /// always applied on top of the rest rotation.
    /// </summary>
    private IEnumerator ShakeHeadHelper() {
        while (true) {
            float timer = 0;
            const float length = 0.1f;
            while (timer < length) {
                headTransform.localRotation = Quaternion.Euler(0, 0, Mathfx.Lerp(0, 3, timer / length)) * headStartRot;
                timer += Time.deltaTime;
                yield return null;
            }
            timer = 0;
            while (timer < length) {
                headTransform.localRotation = Quaternion.Euler(0, 0, Mathfx.Lerp(3, 0, timer / length)) * headStartRot;
                timer += Time.deltaTime;
                yield return null;
            }
        }
    }
}
