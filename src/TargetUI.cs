/*
 * Shows or hides this object's hierarchy, and on showing fills the text with the current level's
 * target description.
 */
using UnityEngine;

public class TargetUI : SingletonScript<TargetUI>
{
    public CCText textMesh;
    
    public void Show()
    {
        Utilityx.SetVisibility(transform, true);
        Level l = LevelManager.i.LevelForNum(GameManager.i.CurrentLevel);
        textMesh.Text = l.TargetDisplay();
    }


    public void Hide()
    {
        Utilityx.SetVisibility(transform, false);
    }
}
