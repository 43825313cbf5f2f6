/*
 * Shows or hides the hearts, coins and stars display as a whole. The visible flag records the last
 * Show or Hide call and gates Update.
 */
using UnityEngine;

public class MiniCoinUI : MonoBehaviour {
	public CCText heartsText;
	public CCText coinsText;
	public CCText starsText;
	
	private bool visible;
	
	public void Show()
	{
		Utilityx.SetVisibility(transform, true);
	
		visible = true;
	}
	
	public void Hide()
	{
		Utilityx.SetVisibility(transform, false);
		
		visible = false;
	}
	
	public void Update()
	{
		if(!visible)
			return;
			
	}

}
