/*
 * A serializable bundle of two text fields, two renderers and one editable text, with no
 * behaviour.
 */
using UnityEngine;

[System.Serializable]
public class Score {
    public CCText score;
    public CCText playerName;
    public Renderer icon;
    public Renderer iconOverlay;
    public UIEditableText editableText;
}
