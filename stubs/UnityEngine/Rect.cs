// Stand-in for UnityEngine.Rect (Unity is not present): 2D rectangle from a corner (x, y) plus width and height.
using System;
using System.Globalization;

namespace UnityEngine {
	public struct Rect : IEquatable<Rect> {
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }

		// Setting a min edge keeps the opposite edge where it was; setting a max edge keeps the min edge.
		public float xMin { get { return x; } set { float oldMax = x + width; x = value; width = oldMax - x; } }
		public float yMin { get { return y; } set { float oldMax = y + height; y = value; height = oldMax - y; } }
		public float xMax { get { return x + width; } set { width = value - x; } }
		public float yMax { get { return y + height; } set { height = value - y; } }
		public Vector2 center {
			get { return new Vector2(x + width * 0.5f, y + height * 0.5f); }
			set { x = value.x - width * 0.5f; y = value.y - height * 0.5f; }
		}

		// Min edges are inside, max edges outside; a negative width or height also works.
		public bool Contains(Vector2 point) { return InRange(point.x, x, x + width) && InRange(point.y, y, y + height); }
		public bool Contains(Vector3 point) { return InRange(point.x, x, x + width) && InRange(point.y, y, y + height); }
		static bool InRange(float v, float a, float b) { return a <= b ? v >= a && v < b : v <= a && v > b; }

		public static bool operator ==(Rect a, Rect b) { return a.x == b.x && a.y == b.y && a.width == b.width && a.height == b.height; }
		public static bool operator !=(Rect a, Rect b) { return !(a == b); }

		public bool Equals(Rect other) { return x.Equals(other.x) && y.Equals(other.y) && width.Equals(other.width) && height.Equals(other.height); }
		public override bool Equals(object other) { return other is Rect && Equals((Rect)other); }
		public override int GetHashCode() { return x.GetHashCode() ^ (width.GetHashCode() << 2) ^ (y.GetHashCode() >> 2) ^ (height.GetHashCode() >> 1); }
		public override string ToString() {
			CultureInfo inv = CultureInfo.InvariantCulture;
			return "(x:" + x.ToString("F2", inv) + ", y:" + y.ToString("F2", inv) + ", width:" + width.ToString("F2", inv) + ", height:" + height.ToString("F2", inv) + ")";
		}
	}
}
