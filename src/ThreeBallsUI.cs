/*
 * Shows three miss indicators and skins them with the selected ball's store icon at each new game.
 * OnEnable and OnDisable add and remove the new-game handler, which sets the shared material's
 * texture. Update runs only after Show has set visible, and it reveals one indicator for each miss
 * used.
 */
using UnityEngine;

public class ThreeBallsUI : SingletonScript<ThreeBallsUI>
{

	public Transform[] missTransforms;
    public Material ballMaterial;

    private bool visible;

    void OnDisable()
    {
        GameManager.newGameEvent -= newGameEvent;
    }

    void OnEnable()
    {
        GameManager.newGameEvent += newGameEvent;
    }

    private void Awake()
    {
        Hide();    
    }

    void newGameEvent(GameType gt, bool firstGame)
    {
        ballMaterial.mainTexture = StoreManager.i.ItemForID(CharacterManager.i.SelectedBallID).icon;
    }

    private void Update()
    {
        if (visible == false)
        {
            return;
        }

		for (int i = 0; i < 3; i++)
		{
			// Indicators fill from the end of the array. With 1 miss left, i=0 hides index 2,
			// while i=1 and i=2 show indices 1 and 0. This needs at least three entries.
			if (i < GameManager.i.MissesLeft)
			{
                Utilityx.SetVisibility(missTransforms[2 - i], false);
			}
			else
			{
                Utilityx.SetVisibility(missTransforms[2-i], true);
			}
		}
    }

    public void Show()
    {
        Utilityx.SetVisibility(transform, true);
        visible = true;
        foreach (var t in missTransforms)
        {
            Utilityx.SetVisibility(t, false);
        }
    }

    public void Hide()
    {
        Utilityx.SetVisibility(transform, false);
        visible = false;
    }
}
