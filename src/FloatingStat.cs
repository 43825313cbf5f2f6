/*
 * Inspector references for one stat row: left and right labels and an icon renderer.
 */
using UnityEngine;

public class FloatingStat : MonoBehaviour
{
	public CCText leftItem;
	public CCText rightItem;
	public Renderer iconRenderer;
}
