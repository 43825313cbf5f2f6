// Stand-in for UnityEngine.Random (Unity is not present): one owned System.Random, reproducible after setting seed.
namespace UnityEngine {
	public static class Random {
		static int seedField = System.Environment.TickCount;
		static System.Random rng = new System.Random(seedField);

		// Setting the seed restarts the sequence, so equal seeds give equal runs.
		public static int seed {
			get { return seedField; }
			set { seedField = value; rng = new System.Random(value); }
		}

		// Uniform in [0, 1], both ends included (a 24-bit grid, exact in float).
		public static float value { get { return rng.Next(0, (1 << 24) + 1) / (float)(1 << 24); } }

		// Both ends included.
		public static float Range(float min, float max) { return min + (max - min) * value; }

		// min included, max excluded; equal bounds give min, and min > max gives a value in (max, min].
		public static int Range(int min, int max) {
			if (min < max) return (int)rng.NextInt64(min, max);
			if (min > max) return (int)(min - rng.NextInt64(0, (long)min - max));
			return min;
		}

		// Uniform over the disc of radius 1.
		public static Vector2 insideUnitCircle {
			get {
				float angle = value * 2f * Mathf.PI;
				float r = Mathf.Sqrt(value);
				return new Vector2(r * Mathf.Cos(angle), r * Mathf.Sin(angle));
			}
		}
	}
}
