// Stand-in for UnityEngine.GradientColorKey (Unity is not present): a colour at a time 0..1 in a Gradient.
namespace UnityEngine {
	public struct GradientColorKey {
		public Color color;
		public float time;
	}
}
