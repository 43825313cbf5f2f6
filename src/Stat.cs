/*
 * A serializable pair of text references named score and label.
 */
using UnityEngine;

[System.Serializable]
public class Stat {
    public CCText score;
    public CCText label;
}
