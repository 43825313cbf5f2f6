// Stand-in for UnityEngine.Rect (Unity is not present): 2D rectangle from a corner (x, y) plus width and height.
using System;
using System.Globalization;

namespace UnityEngine {
	public struct Rect : IEquatable<Rect> {
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }

		public bool Equals(Rect other) { return x.Equals(other.x) && y.Equals(other.y) && width.Equals(other.width) && height.Equals(other.height); }
		public override bool Equals(object other) { return other is Rect && Equals((Rect)other); }
		public override int GetHashCode() { return x.GetHashCode() ^ (width.GetHashCode() << 2) ^ (y.GetHashCode() >> 2) ^ (height.GetHashCode() >> 1); }
		public override string ToString() {
			CultureInfo inv = CultureInfo.InvariantCulture;
			return "(x:" + x.ToString("F2", inv) + ", y:" + y.ToString("F2", inv) + ", width:" + width.ToString("F2", inv) + ", height:" + height.ToString("F2", inv) + ")";
		}
	}
}
