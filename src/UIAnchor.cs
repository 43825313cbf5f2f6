/*
 * Moves this object once in play mode so it lines up with a screen edge seen through the
 * UICamera-tagged camera, then removes the component. Awake does nothing in the editor, and no
 * other method runs there either. Anchor measures offset in world units, and only left and right
 * are handled. RelativeAnchor reads offset as a percentage of the screen size.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UIAnchor:MonoBehaviour
{
	public AnchorSide anchorSide;
	/// <summary>
	/// Set it for Anchor's world-unit offset from the left or right edge. Leave it clear for
	/// RelativeAnchor's percentage of the screen.
	/// </summary>
	public bool locked;
	public float offset;
	
	void Awake()
	{
		if (Application.isPlaying)
		{
			if (locked)
			{
				Anchor();
			}
			else
			{
				RelativeAnchor();
			}
			// The component removes itself right after the single placement, so it never follows
			// later changes to the screen or camera.
			Destroy(this);
		}
	}
	
	/// <summary>
	/// The half-width of an orthographic view is orthographicSize × aspect. For example, size 5,
	/// aspect 1.5, camera x 0 and offset 1 give x = -6.5 for ScreenLeft and 6.5 for ScreenRight.
	/// Only x changes.
	/// </summary>
	void Anchor()
	{
		Camera uiCamera = GameObject.FindWithTag("UICamera").GetComponent<Camera>();
		Vector3 position = Vector3.zero;
		if (anchorSide == AnchorSide.ScreenLeft)
		{
			position = new Vector3(uiCamera.transform.position.x+uiCamera.orthographicSize*uiCamera.aspect*-1+offset, transform.position.y, transform.position.z);
		}
		else if (anchorSide == AnchorSide.ScreenRight)
		{
			position = new Vector3(uiCamera.transform.position.x+uiCamera.orthographicSize*uiCamera.aspect*1+(offset*-1), transform.position.y, transform.position.z);
		}
		if (Mathf.Abs(transform.position.x-position.x)>0.001f ||
		    Mathf.Abs(transform.position.y-position.y)>0.001f ||
		    Mathf.Abs(transform.position.z-position.z)>0.001f)
		{
			transform.position = position;
		}
	}
	
	/// <summary>
	/// offset is a percentage: with offset 10 on a 1000-pixel-wide screen, ScreenLeft maps screen x
	/// 100 and ScreenRight maps x 900 to world space. Top and bottom change only y, and left and
	/// right change only x.
	/// </summary>
	void RelativeAnchor()
	{
		Camera uiCamera = GameObject.FindWithTag("UICamera").GetComponent<Camera>();
		float anchorOffset = offset*0.01f;
		Vector3 position = Vector3.zero;
		if (anchorSide == AnchorSide.ScreenLeft)
		{
			Vector3 convertedPosition = uiCamera.ScreenToWorldPoint(new Vector3(anchorOffset*Screen.width, 0, 0));
			position = new Vector3(convertedPosition.x, transform.position.y, transform.position.z);
		}
		else if (anchorSide == AnchorSide.ScreenRight)
		{
			Vector3 convertedPosition = uiCamera.ScreenToWorldPoint(new Vector3(Screen.width-anchorOffset*Screen.width, 0, 0));
			position = new Vector3(convertedPosition.x, transform.position.y, transform.position.z);
		}
		else if (anchorSide == AnchorSide.ScreenTop)
		{
			Vector3 convertedPosition = uiCamera.ScreenToWorldPoint(new Vector3(0, Screen.height-anchorOffset*Screen.height, 0));
			position = new Vector3(transform.position.x, convertedPosition.y, transform.position.z);
		}
		else if (anchorSide == AnchorSide.ScreenBottom)
		{
			Vector3 convertedPosition = uiCamera.ScreenToWorldPoint(new Vector3(0, anchorOffset*Screen.height, 0));
			position = new Vector3(transform.position.x, convertedPosition.y, transform.position.z);
		}
		if (Mathf.Abs(transform.position.x-position.x)>0.001f ||
		    Mathf.Abs(transform.position.y-position.y)>0.001f ||
		    Mathf.Abs(transform.position.z-position.z)>0.001f)
		{
			transform.position = position;
		}
	}
}
