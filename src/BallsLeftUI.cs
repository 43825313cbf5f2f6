/*
 * Shows up to three ball icons from the visibleBalls count, and gives access to the enabled
 * instance through the static i, falling back to a scene search. Show redraws the icons. Reset
 * puts the count back to 3, but the icons change only at the next Show.
 */
using UnityEngine;

public class BallsLeftUI : UIScreen
{
	public Transform[] balls;
	private int visibleBalls = 3;

	private static BallsLeftUI s_Instance = null;
	public static BallsLeftUI i
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof (BallsLeftUI)) as BallsLeftUI;
				if (s_Instance == null)
					Debug.Log("Error: There needs to be exactly one BallsLeftUI in the scene.");
			}
			return s_Instance;
		}
	}

	void OnDisable()
	{
		s_Instance = null;
	}

	void OnEnable()
	{
		s_Instance = this;
	}

	private void UpdateUI()
	{
		// Icon n is shown when the count is at least n; a count of 2 shows the first two icons.
		// balls needs at least three entries.
		Utilityx.SetVisibility(balls[0], 1 <= visibleBalls);
		Utilityx.SetVisibility(balls[1], 2 <= visibleBalls);
		Utilityx.SetVisibility(balls[2], 3 <= visibleBalls);
	}

	public override void Show()
	{
		base.Show();
		UpdateUI();
	}

	public void Reset()
	{
		visibleBalls = 3;
	}
}
