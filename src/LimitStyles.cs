/*
 * Switches between two display groups for an objective limit. SetLimit writes the text and
 * material into the first slots and shows group 0, while SetAltLimit fills the alternate slot and
 * shows group 1. groupTransforms needs at least two entries.
 */
using UnityEngine;

public class LimitStyles : MonoBehaviour {
	
	public CCText objectiveText11;
	public Renderer renderer11;
	
	public CCText objectiveText21;
	
	public CCText objectiveText22;
	public Renderer renderer21;
	public Renderer renderer22;
	
	public Transform[] groupTransforms;
	
	public void SetLimit(string text, Material mat)
	{
		objectiveText11.Text = text;
		renderer11.material = mat;
		
		objectiveText21.Text = text;
		renderer21.material = mat;
		
		Utilityx.SetVisibility(groupTransforms[0], true);
		Utilityx.SetVisibility(groupTransforms[1], false);
	}
	
	public void SetAltLimit(string text, Material mat)
	{
		objectiveText22.Text = text;
		renderer22.material = mat;
		
		Utilityx.SetVisibility(groupTransforms[0], false);
		Utilityx.SetVisibility(groupTransforms[1], true);
	}
	
}
