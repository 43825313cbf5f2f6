// Stand-in for UnityEngine.Bounds (Unity is not present): axis-aligned box stored as center and extents (half size).
using System;

namespace UnityEngine {
	public struct Bounds : IEquatable<Bounds> {
		Vector3 centerField, extentsField;

		public Bounds(Vector3 center, Vector3 size) { centerField = center; extentsField = size * 0.5f; }

		public Vector3 center { get { return centerField; } set { centerField = value; } }
		public Vector3 size { get { return extentsField * 2f; } set { extentsField = value * 0.5f; } }
		public Vector3 min { get { return centerField - extentsField; } set { SetMinMax(value, max); } }
		public Vector3 max { get { return centerField + extentsField; } set { SetMinMax(min, value); } }

		public void SetMinMax(Vector3 min, Vector3 max) {
			extentsField = (max - min) * 0.5f;
			centerField = min + extentsField;
		}

		public void Encapsulate(Vector3 point) { SetMinMax(Vector3.Min(min, point), Vector3.Max(max, point)); }

		// Grows the total size by amount (half on each side).
		public void Expand(Vector3 amount) { extentsField += amount * 0.5f; }

		// Faces count as touching.
		public bool Intersects(Bounds other) {
			Vector3 aMin = min, aMax = max, bMin = other.min, bMax = other.max;
			return aMin.x <= bMax.x && aMax.x >= bMin.x && aMin.y <= bMax.y && aMax.y >= bMin.y && aMin.z <= bMax.z && aMax.z >= bMin.z;
		}

		public bool Contains(Vector3 point) {
			Vector3 lo = min, hi = max;
			return point.x >= lo.x && point.x <= hi.x && point.y >= lo.y && point.y <= hi.y && point.z >= lo.z && point.z <= hi.z;
		}

		public bool Equals(Bounds other) { return centerField.Equals(other.centerField) && extentsField.Equals(other.extentsField); }
		public override bool Equals(object other) { return other is Bounds && Equals((Bounds)other); }
		public override int GetHashCode() { return centerField.GetHashCode() ^ (extentsField.GetHashCode() << 2); }
		public override string ToString() { return "Center: " + centerField + ", Extents: " + extentsField; }
	}
}
