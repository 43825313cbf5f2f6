// Stand-in for UnityEngine.AnimationCurve (Unity is not present): cubic Hermite curve through keyframes with flat slopes, clamped outside the key range.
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
			// Keys have flat slopes: the Hermite segment between two keys eases out of one and into the next.
			float s = (time - a.time) / dt, h01 = s * s * (3f - 2f * s);
			return a.value + (b.value - a.value) * h01;
		}
	}
}
