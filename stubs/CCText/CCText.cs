// Stand-in for the CCText text-mesh component (a bought plug-in): keeps its text, width and mesh; nothing is drawn.
using UnityEngine;

public class CCText : MonoBehaviour {
	public string Text = "";
	public float Width;
	Mesh meshField;
	public Mesh mesh { get { if (meshField == null) meshField = new Mesh(); return meshField; } }
}
