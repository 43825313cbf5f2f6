// Stand-in for UnityEngine.Physics (Unity is not present): gravity and the fixed step; raycasts hit nothing.
namespace UnityEngine {
	public static class Physics {
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

		internal static void ResetState() { gravity = new Vector3(0f, -9.81f, 0f); }
		internal static void Simulate(float step) { }
	}
}
