// Stand-in for Unity's physics (Unity is not present): each fixed step moves non-kinematic bodies by velocity, gravity and forces, and
// sends OnTriggerEnter/OnTriggerExit when the collider bounds of a body or a character controller start or stop overlapping a trigger. No
// contacts; a raycast hits the nearest enabled collider on its layers (a box collider by its own box, other shapes by their world bounds),
// not one it starts inside.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public static class Physics {
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
		static readonly HashSet<Tuple<Collider, Collider>> ignored = new HashSet<Tuple<Collider, Collider>>();
		static HashSet<Tuple<Collider, Collider>> touching = new HashSet<Tuple<Collider, Collider>>();

		internal static void ResetState() {
			gravity = new Vector3(0f, -9.81f, 0f);
			ignored.Clear();
			touching.Clear();
		}

		internal static void Simulate(float step) {
			List<Rigidbody> bodies = Engine.Objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Rigidbody>()).Where(b => !b.destroyed).ToList();
			foreach (Rigidbody body in bodies) body.Step(step);
			List<Collider> colliders = Engine.Objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Collider>()).Where(Live).ToList();
			Dictionary<Collider, Rigidbody> bodyOf = colliders.ToDictionary(c => c, c => c.attachedRigidbody);
			HashSet<Tuple<Collider, Collider>> now = new HashSet<Tuple<Collider, Collider>>();
			foreach (Collider a in colliders) {
				// A character controller meets triggers as a kinematic body would.
				Rigidbody body = bodyOf[a];
				if (body == null ? !(a is CharacterController) : !body.detectCollisions) continue;
				Bounds box = a.bounds;
				foreach (Collider b in colliders) {
					Rigidbody other = bodyOf[b];
					if (b == a || (body != null && other == body) || (other != null && !other.detectCollisions) || !(a.isTrigger || b.isTrigger)) continue;
					Tuple<Collider, Collider> pair = Pair(a, b);
					if (!ignored.Contains(pair) && box.Intersects(b.bounds)) now.Add(pair);
				}
			}
			HashSet<Tuple<Collider, Collider>> before = touching;
			touching = now;
			foreach (Tuple<Collider, Collider> pair in now) if (!before.Contains(pair)) Send("OnTriggerEnter", pair);
			// A pair that stopped counting because a side was disabled, destroyed or ignored leaves without a message, as in Unity.
			foreach (Tuple<Collider, Collider> pair in before) {
				if (now.Contains(pair) || !Live(pair.Item1) || !Live(pair.Item2) || ignored.Contains(pair)) continue;
				Rigidbody ra = pair.Item1.attachedRigidbody, rb = pair.Item2.attachedRigidbody;
				if ((ra == null || ra.detectCollisions) && (rb == null || rb.detectCollisions)) Send("OnTriggerExit", pair);
			}
		}

		static bool Live(Collider c) { return c && c.enabled && c.gameObject.activeInHierarchy; }
		static Tuple<Collider, Collider> Pair(Collider a, Collider b) {
			return a.GetInstanceID() < b.GetInstanceID() ? Tuple.Create(a, b) : Tuple.Create(b, a);
		}
		static void Send(string message, Tuple<Collider, Collider> pair) {
			Engine.Deliver(new[] { pair.Item1.gameObject }, message, pair.Item2, SendMessageOptions.DontRequireReceiver);
			Engine.Deliver(new[] { pair.Item2.gameObject }, message, pair.Item1, SendMessageOptions.DontRequireReceiver);
		}

		// The world axis-aligned box around a local box (center, size) of a transform.
		internal static Bounds WorldBounds(Transform t, Vector3 center, Vector3 size) {
			Matrix4x4 m = t.localToWorldMatrix;
			Bounds b = new Bounds(m.MultiplyPoint3x4(center), Vector3.zero);
			for (int i = 0; i < 8; i++) {
				Vector3 corner = new Vector3((i & 1) == 0 ? -0.5f : 0.5f, (i & 2) == 0 ? -0.5f : 0.5f, (i & 4) == 0 ? -0.5f : 0.5f);
				b.Encapsulate(m.MultiplyPoint3x4(center + Vector3.Scale(corner, size)));
			}
			return b;
		}

		public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore) {
			if (ignore) ignored.Add(Pair(collider1, collider2)); else ignored.Remove(Pair(collider1, collider2));
		}
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask) {
			hitInfo = new RaycastHit();
			float nearest = float.PositiveInfinity;
			foreach (Collider c in Engine.Objects.Where(g => g.activeInHierarchy && (layerMask & (1 << g.layer)) != 0).SelectMany(g => g.components.OfType<Collider>()).Where(Live).ToList()) {
				RaycastHit hit;
				if (c.Raycast(ray, out hit, distance) && (hit.point - ray.origin).magnitude < nearest) {
					nearest = (hit.point - ray.origin).magnitude;
					hitInfo = hit;
				}
			}
			return nearest < float.PositiveInfinity;
		}
		/// <summary>
		/// This stub always returns false. Unity reports whether any collider on the layers
		/// overlaps the capsule.
		/// </summary>
		public static bool CheckCapsule(Vector3 start, Vector3 end, float radius, int layermask) { return false; }
	}

	public struct LayerMask {
		public int value;
		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int bits) { return new LayerMask { value = bits }; }
	}

	public struct RaycastHit {
		public Vector3 point, normal;
		public Transform transform;
	}

	// Never raised: there is no contact response here.
	public class Collision {
		public Collider collider;
		public GameObject gameObject;
		public Vector3 relativeVelocity;
	}

	public class Rigidbody : Component {
		public Vector3 velocity, angularVelocity;
		public float mass = 1f;
		public bool useGravity = true, isKinematic, detectCollisions = true;
		public float sleepVelocity = 0.14f, sleepAngularVelocity = 0.14f;
		[NonSerialized] Vector3 force, torque;

		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public void AddForce(Vector3 f) { force += f; }
		public void AddTorque(Vector3 t) { torque += t; }
		public void AddTorque(float x, float y, float z) { AddTorque(new Vector3(x, y, z)); }
		public bool IsSleeping() { return isKinematic || (velocity.sqrMagnitude < sleepVelocity * sleepVelocity && angularVelocity.sqrMagnitude < sleepAngularVelocity * sleepAngularVelocity); }

		// Joints are not simulated: a body held by one stays where it is.
		internal void Step(float dt) {
			Vector3 f = force, t = torque;
			force = torque = Vector3.zero;
			if (isKinematic || GetComponent<HingeJoint>() != null) return;
			velocity += ((useGravity ? Physics.gravity : Vector3.zero) + f / mass) * dt;
			// Torque is divided by mass in this stub. Unity uses the body's inertia tensor.
			angularVelocity += t / mass * dt;
			transform.position += velocity * dt;
			float angle = angularVelocity.magnitude * dt * Mathf.Rad2Deg;
			if (angle > 0f) transform.rotation = Quaternion.AngleAxis(angle, angularVelocity) * transform.rotation;
		}
	}

	public class Collider : Component {
		public bool enabled = true;
		public bool isTrigger;

		internal Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
		// The box that rays meet, in the space that toWorld maps to the world.
		internal virtual Bounds RayBox(out Matrix4x4 toWorld) { toWorld = Matrix4x4.identity; return bounds; }

		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) {
			hitInfo = new RaycastHit();
			Matrix4x4 toWorld;
			Bounds box = RayBox(out toWorld);
			Matrix4x4 toLocal = toWorld.inverse;
			Vector3 o = toLocal.MultiplyPoint3x4(ray.origin), d = toLocal.MultiplyVector(ray.direction);
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			int axis = 0;
			for (int i = 0; i < 3; i++) {
				if (Mathf.Abs(d[i]) < 1e-9f) {
					if (o[i] < box.min[i] || o[i] > box.max[i]) return false;
					continue;
				}
				float t1 = (box.min[i] - o[i]) / d[i], t2 = (box.max[i] - o[i]) / d[i];
				if (Mathf.Min(t1, t2) > near) { near = Mathf.Min(t1, t2); axis = i; }
				far = Mathf.Min(far, Mathf.Max(t1, t2));
			}
			if (near > far || near < 0f) return false;
			Vector3 point = toWorld.MultiplyPoint3x4(o + d * near), normal = Vector3.zero;
			if ((point - ray.origin).magnitude > maxDistance) return false;
			normal[axis] = d[axis] > 0f ? -1f : 1f;
			hitInfo = new RaycastHit { point = point, normal = toWorld.MultiplyVector(normal).normalized, transform = transform };
			return true;
		}
	}

	public class SphereCollider : Collider {
		public Vector3 center;
		public float radius = 0.5f;
		public override Bounds bounds {
			get {
				Vector3 s = transform.lossyScale;
				float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
				return new Bounds(transform.TransformPoint(center), new Vector3(r, r, r) * 2f);
			}
		}
	}

	public class BoxCollider : Collider {
		public Vector3 center, size = Vector3.one;
		public override Bounds bounds { get { return Physics.WorldBounds(transform, center, size); } }
		internal override Bounds RayBox(out Matrix4x4 toWorld) { toWorld = transform.localToWorldMatrix; return new Bounds(center, size); }
	}

	public class CapsuleCollider : Collider {
		public Vector3 center;
		public float radius = 0.5f, height = 2f;
		public int direction = 1;
		public override Bounds bounds { get { return CapsuleBounds(transform, center, radius, height, direction); } }

		internal static Bounds CapsuleBounds(Transform t, Vector3 center, float radius, float height, int direction) {
			Vector3 size = new Vector3(radius, radius, radius) * 2f;
			size[direction] = Mathf.Max(height, radius * 2f);
			return Physics.WorldBounds(t, center, size);
		}
	}

	public class CharacterController : Collider {
		public Vector3 center;
		public float radius = 0.5f, height = 2f;
		// Whether the last move touched ground: there is no ground here, so a test sets it.
		public bool isGrounded;

		public override Bounds bounds { get { return CapsuleCollider.CapsuleBounds(transform, center, radius, height, 1); } }
		/// <summary>
		/// This stub moves by the full motion with no collision and returns nothing. Unity stops at
		/// colliders and returns CollisionFlags.
		/// </summary>
		public void Move(Vector3 motion) { transform.position += motion; }
	}

	public class HingeJoint : Component {
		public Vector3 axis = Vector3.right;
	}

	public struct ClothSphereColliderPair {
		/// <summary>
		/// The collider is dropped in this stub. Unity keeps it as the pair's first sphere.
		/// </summary>
		public ClothSphereColliderPair(SphereCollider a) { }
	}

	public class Cloth : Component {
		public ClothSphereColliderPair[] sphereColliders = new ClothSphereColliderPair[0];
		/// <summary>
		/// This stub does nothing. Unity fades the cloth simulation in or out over the given time.
		/// </summary>
		public void SetEnabledFading(bool enabled, float interpolationTime) { }
	}
}
