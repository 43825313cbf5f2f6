/*
 * Stretches the object's x scale to the UICamera-tagged camera's aspect at start, and offers a
 * context menu command saving a screenshot at four times size.
 */
using UnityEngine;

public class AutoSizeOrtho : MonoBehaviour
{
	void Start ()
	{
		Camera uiCamera = GameObject.FindWithTag("UICamera").GetComponent<Camera>();
		
		transform.localScale = new Vector3(uiCamera.aspect * 1.0f, 1.0f, 1.0f);
	}
	
	[ContextMenu("Take Screenshot")]
	void TakeScreenshot ()
	{
		Application.CaptureScreenshot("Screenshot.png", 4);
	}
}
