/*
 * Adds an inspector context-menu command that starts a coroutine, which yields a single frame and
 * then ends.
 */
using UnityEngine;
using System.Collections;

public class TakeScreenshot : MonoBehaviour {
	public Camera captureCamera;
	private int count;
	public int sizeMultiplier = 4;

    [ContextMenu("Take Screenshot")]
    private void TakeScreenshotNow()
    {
        StartCoroutine(ScreenshotEncode());
    }

    IEnumerator ScreenshotEncode()
    {
        yield return null;
    }
}
