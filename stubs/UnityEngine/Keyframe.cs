// Stand-in for UnityEngine.Keyframe (Unity is not present): one key of an AnimationCurve (time and value; its slopes are flat).
namespace UnityEngine {
	public struct Keyframe {
		public float time, value;

		public Keyframe(float time, float value) { this.time = time; this.value = value; }
	}
}
