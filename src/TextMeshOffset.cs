/*
 * Pins this object to a point on the parent's world-space renderer bounds, plus offset turned into
 * the parent's orientation. Offset runs in LateUpdate every frame, in the editor too. It also runs
 * in Start when immediately is set, so the first frame already shows the right place.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TextMeshOffset:MonoBehaviour
{
	public CCText parent;
	public OffsetSide side;
	public Vector3 offset;
	public bool immediately;


	void Start()
	{
		if (immediately)
		{
			Offset();
		}
	}
	
	void LateUpdate()
	{
		Offset();
	}
	
	/// <summary>
	/// The bounds' z centre is always used. Only x and y depend on side: max x or min x, and centre
	/// y or min y.
	/// </summary>
	void Offset()
	{
		if (parent == null)
		{
			return;
		}
		
		Vector3 position;
		if (side == OffsetSide.RightCenter)
		{
			// TransformDirection rotates offset by the parent's rotation but ignores its scale.
			// For example, (0.1, 0, 0) under a parent turned 90° about z becomes (0, 0.1, 0).
			position = new Vector3(parent.GetComponent<Renderer>().bounds.max.x, parent.GetComponent<Renderer>().bounds.center.y, parent.GetComponent<Renderer>().bounds.center.z) + parent.transform.TransformDirection(offset);
		}
		else if (side == OffsetSide.LeftCenter)
		{
			position = new Vector3(parent.GetComponent<Renderer>().bounds.min.x, parent.GetComponent<Renderer>().bounds.center.y, parent.GetComponent<Renderer>().bounds.center.z) + parent.transform.TransformDirection(offset);
		}
		else if (side == OffsetSide.RightBottom)
		{
			position = new Vector3(parent.GetComponent<Renderer>().bounds.max.x, parent.GetComponent<Renderer>().bounds.min.y, parent.GetComponent<Renderer>().bounds.center.z) + parent.transform.TransformDirection(offset);
		}
		else
		{
			position = new Vector3(parent.GetComponent<Renderer>().bounds.min.x, parent.GetComponent<Renderer>().bounds.min.y, parent.GetComponent<Renderer>().bounds.center.z) + parent.transform.TransformDirection(offset);
		}
		// The transform is left untouched when each axis is within 0.001 of the target.
		if (Mathf.Abs(transform.position.x-position.x)>0.001f ||
		    Mathf.Abs(transform.position.y-position.y)>0.001f ||
		    Mathf.Abs(transform.position.z-position.z)>0.001f)
		{
			transform.position = position;
		}
	}
}
