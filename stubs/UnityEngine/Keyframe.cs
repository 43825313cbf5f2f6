// Stand-in for UnityEngine.Keyframe (Unity is not present): one key of an AnimationCurve (time, value, in/out slopes).
namespace UnityEngine {
	public struct Keyframe {
		public float time, value, inTangent, outTangent;

		public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = 0f; outTangent = 0f; }
	}
}
