/*
 * Component that only holds a Renderer reference, with no logic.
 */
using UnityEngine;

public class LevelSelectPlayerIcon : MonoBehaviour {

	public Renderer rend;
}
