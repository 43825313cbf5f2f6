// Stand-in for UnityEngine.Plane (Unity is not present): plane dot(normal, p) + distance = 0 with a unit normal.
using System;

namespace UnityEngine {
	public struct Plane {
		Vector3 m_Normal;
		float m_Distance;

		public Plane(Vector3 inNormal, Vector3 inPoint) { m_Normal = inNormal.normalized; m_Distance = -Vector3.Dot(m_Normal, inPoint); }
		public Plane(Vector3 inNormal, float d) { m_Normal = inNormal.normalized; m_Distance = d; }

		public Vector3 normal { get { return m_Normal; } set { m_Normal = value; } }
		public float distance { get { return m_Distance; } set { m_Distance = value; } }

		public float GetDistanceToPoint(Vector3 point) { return Vector3.Dot(m_Normal, point) + m_Distance; }
		public bool GetSide(Vector3 point) { return GetDistanceToPoint(point) > 0f; }

		// enter is the distance along the ray to the hit. A hit behind the origin returns false with a negative
		// enter; a ray parallel to the plane returns false with enter 0.
		public bool Raycast(Ray ray, out float enter) {
			float denom = Vector3.Dot(ray.direction, m_Normal);
			float num = -GetDistanceToPoint(ray.origin);
			if (Math.Abs(denom) < Mathf.Epsilon) { enter = 0f; return false; }
			enter = num / denom;
			return enter > 0f;
		}
	}
}
