/*
 * In play mode only, moves this object once along world x to percentage% of the way across
 * anchorRenderer's bounds, then removes the component.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UIBoundsAnchor:MonoBehaviour
{
	public AnchorAxis anchorAxis;
	public Renderer anchorRenderer;
	public float percentage;
	
	void Awake()
	{
		if (Application.isPlaying)
		{
			Anchor();
			Destroy(this);
		}
	}
	
	void Anchor()
	{
		// For example, bounds x from -2 to 4 with percentage 25 give Lerp(-2, 4, 0.25) = -0.5.
		// Mathf.Lerp clamps its t, so values outside 0–100 stop at an edge.
		float anchorPercentage = percentage*0.01f;
		Vector3 position = Vector3.zero;
		Bounds bounds = anchorRenderer.bounds;
		if (anchorAxis == AnchorAxis.X)
		{
			float lerpPoint = Mathf.Lerp(bounds.min.x, bounds.max.x, anchorPercentage);
			position = new Vector3(lerpPoint, transform.position.y, transform.position.z);
		}
		if (Mathf.Abs(transform.position.x-position.x)>0.001f ||
		    Mathf.Abs(transform.position.y-position.y)>0.001f ||
		    Mathf.Abs(transform.position.z-position.z)>0.001f)
		{
			transform.position = position;
		}
	}
}
