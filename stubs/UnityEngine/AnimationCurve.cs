// Stand-in for UnityEngine.AnimationCurve (Unity is not present): cubic Hermite curve through keyframes, clamped outside the key range.
using System.Linq;

namespace UnityEngine {
	public class AnimationCurve {
		Keyframe[] keys;

		// Keys are kept sorted by time (stable for equal times).
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys == null ? new Keyframe[0] : keys.OrderBy(k => k.time).ToArray(); }
		public AnimationCurve() { keys = new Keyframe[0]; }

		public float Evaluate(float time) {
			Keyframe[] k = keys;
			int n = k.Length;
			if (n == 0) return 0f;
			if (time <= k[0].time) return k[0].value;
			if (time >= k[n - 1].time) return k[n - 1].value;
			int hi = 1;
			while (k[hi].time < time) hi++;
			Keyframe a = k[hi - 1], b = k[hi];
			float dt = b.time - a.time;
			if (dt <= 0f) return b.value;
			// An infinite tangent on either side makes the segment a step that holds the left value.
			if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
			float s = (time - a.time) / dt, s2 = s * s, s3 = s2 * s;
			float h00 = 2f * s3 - 3f * s2 + 1f, h10 = s3 - 2f * s2 + s, h01 = -2f * s3 + 3f * s2, h11 = s3 - s2;
			return h00 * a.value + h10 * dt * a.outTangent + h01 * b.value + h11 * dt * b.inTangent;
		}
	}
}
