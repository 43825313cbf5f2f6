/*
 * Every frame, in the editor too, sets local position to (text renderer world width × multiplier,
 * 0, 0). For example, width 2 and multiplier 0.5 give (1, 0, 0). It writes only when an axis is
 * off by more than 0.001.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TextMeshAutoSizer:MonoBehaviour
{
	public TextMesh textMesh;
	public float multiplier = 1;
	
	void Update()
	{
		if (textMesh == null)
		{
			return;
		}
		
		Vector3 position = Vector3.right*textMesh.GetComponent<Renderer>().bounds.size.x*multiplier;
		if (Mathf.Abs(transform.localPosition.x-position.x)>0.001f ||
		    Mathf.Abs(transform.localPosition.y-position.y)>0.001f ||
		    Mathf.Abs(transform.localPosition.z-position.z)>0.001f)
		{
			transform.localPosition = position;
		}
	}
}
