/*
 * Only holds references to one level button's texts, button, stars and background.
 */
using UnityEngine;

public class LevelButton : MonoBehaviour {
	public CCText headerText;
	public CCText scoreText;
	public CCText limitText;
	public UIButton button;
	public Transform[] starTransforms;
	public Renderer backgroundRenderer;
}
