/*
 * Every frame, in the editor too, sets local x scale to the text renderer's world width ×
 * multiplier and keeps y and z. For example, width 3 and multiplier 2 give an x scale of 6. It
 * writes only on a change above 0.001.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TextMeshAutoSizer2:MonoBehaviour
{
	public TextMesh textMesh;
	public float multiplier = 1;
	
	void Update()
	{
		if (textMesh == null)
		{
			return;
		}
		
		float xScale = textMesh.GetComponent<Renderer>().bounds.size.x*multiplier;
		Vector3 newScale = new Vector3(xScale, transform.localScale.y, transform.localScale.z);
		if (Mathf.Abs(transform.localScale.x-newScale.x)>0.001f ||
		    Mathf.Abs(transform.localScale.y-newScale.y)>0.001f ||
		    Mathf.Abs(transform.localScale.z-newScale.z)>0.001f)
		{
			transform.localScale = newScale;
		}
	}
}
