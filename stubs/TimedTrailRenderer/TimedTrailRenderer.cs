// Stand-in for the TimedTrailRenderer script (outside code): a component that holds its settings; nothing is drawn, so Clear has no points to drop.
using UnityEngine;

public class TimedTrailRenderer : MonoBehaviour {
	public bool emit = true;
	public Renderer mainRenderer;
	public void Clear() { }
}
