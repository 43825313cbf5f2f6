/*
 * Counts a press as a click only while the pointer stays on this button and within pressRange
 * screen units of where it went down. A drag that starts on the button therefore cancels the press
 * instead of clicking.
 */
using UnityEngine;
using System.Collections;

public class UIScrollingButton : UIButton 
{
	public Vector2 pressRange = new Vector2(5.0f, 5.0f);
	
	public override IEnumerator HandleInput()
	{		
		GameObject startedOnButton = null;
		Vector3 startPos = Vector3.zero;
		
		while(true)
		{
			while(!(Inputx.InputDown()))
			{
				yield return null;
			}
			
			do
			{
				Ray touchRay = raycastCamera.ScreenPointToRay(Inputx.InputPosition());
				LayerMask layerMask = (1 << gameObject.layer);
				
				RaycastHit hitDetails;
				if (Physics.Raycast(touchRay, out hitDetails, Mathf.Infinity, layerMask))
				{
					if (Inputx.InputDownStart())
					{
						// The start object and position are taken only on the frame the press
						// begins, from what the ray hits on this button's layer.
						startedOnButton = hitDetails.transform.gameObject;
						startPos = Inputx.InputPosition();
					}
					
					if(startedOnButton != null)
					{
						if(hitDetails.transform.gameObject == gameObject && startedOnButton == gameObject)
						{
							// With pressRange (5,5), a press that began at (100,200) and is now at
							// (103,206) is 6 off in y, so InputUp(false) cancels it.
							if((Mathf.Abs(startPos.x - Inputx.InputPosition().x) < pressRange.x) && (Mathf.Abs(startPos.y - Inputx.InputPosition().y) < pressRange.y))
							{
								InputDown();
							}
							else
							{
								if (clicking) 
								{
									InputUp(false);
								}
							}
						}
						else
						{
							if (clicking) 
							{
								InputUp(false);
							}
						}
					}				
				}
				else if (clicking) 
				{
					InputUp(false);
				}
				
				yield return null;
			}
			while(Inputx.InputDown() && startedOnButton == gameObject && clicking);
			
			// Only a press that is still active when the loop ends finishes with InputUp(true).
			if (clicking) 
			{
				InputUp(true);
			}
			
			startedOnButton = null;
		}
	}
};
