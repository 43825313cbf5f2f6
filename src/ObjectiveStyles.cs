/*
 * Switches between three layout groups: the points text alone, the points text with one extra
 * objective, or the points text with two extra objectives. SetPoints resets to the first group,
 * and each SetAltObjective call moves one group along.
 */
using UnityEngine;

public class ObjectiveStyles : MonoBehaviour {

	public CCText objectiveText11;
	
	public CCText objectiveText21;
	public CCText objectiveText22;
	public Renderer renderer22;
	
	public CCText objectiveText31;
	public CCText objectiveText32;
	public CCText objectiveText33;
	public Renderer renderer32;
	public Renderer renderer33;
	
	public Transform[] groupTransforms;
	
	private int currentStyle = 0;

	public void SetPoints (string text) {
		objectiveText11.Text = text;
		objectiveText21.Text = text;
		objectiveText31.Text = text;
		Utilityx.SetVisibility(groupTransforms[0], true);
		Utilityx.SetVisibility(groupTransforms[1], false);
		Utilityx.SetVisibility(groupTransforms[2], false);
		currentStyle = 0;
	}
	
	/// <summary>
	/// The first call after SetPoints fills objectiveText22 and renderer22 and shows group 1. The
	/// second call copies those into objectiveText32 and renderer32, puts the new objective in the
	/// 33 pair, and shows group 2. Later calls change nothing visible but still increment
	/// currentStyle.
	/// </summary>
	public void SetAltObjective (string text, Material mat) {
		if (currentStyle == 0) {
			objectiveText22.Text = text;
			renderer22.material = mat;
			
			Utilityx.SetVisibility(groupTransforms[0], false);
			Utilityx.SetVisibility(groupTransforms[1], true);
		}
		else if (currentStyle == 1) {
			objectiveText32.Text = objectiveText22.Text;
			renderer32.material = renderer22.material;
			
			objectiveText33.Text = text;
			renderer33.material = mat;
			
			Utilityx.SetVisibility(groupTransforms[0], false);
			Utilityx.SetVisibility(groupTransforms[1], false);
			Utilityx.SetVisibility(groupTransforms[2], true);
		}
		
		currentStyle++;
	}	
}
