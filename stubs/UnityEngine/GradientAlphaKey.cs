// Stand-in for UnityEngine.GradientAlphaKey (Unity is not present): an alpha at a time 0..1 in a Gradient.
namespace UnityEngine {
	public struct GradientAlphaKey {
		public float alpha, time;
	}
}
