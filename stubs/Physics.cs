// Stand-in for the Unity engine (UnityEngine): rigidbodies, colliders, contacts and raycasts; nothing is simulated.
using System;

namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public bool isKinematic;
		public float mass = 1f;
		public bool freezeRotation;

		public Vector3 worldCenterOfMass
		{
			get { return transform.position; }
		}

		public void AddForce(Vector3 force)
		{
			if (!isKinematic)
			{
				velocity += force / mass;
			}
		}

		public void AddRelativeTorque(Vector3 torque)
		{
			if (!isKinematic && !freezeRotation)
			{
				angularVelocity += transform.rotation * torque / mass;
			}
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
	}

	public class MeshCollider : Collider
	{
		public bool convex;
	}

	// rpm and isGrounded are set by the host (the wheel physics is not rebuilt).
	public class WheelCollider : Collider
	{
		public float rpm;
		public bool isGrounded = true;
	}

	public class Collision
	{
		public GameObject gameObject;
		public Transform transform;
		public ContactPoint[] contacts = new ContactPoint[0];
	}

	public struct ContactPoint
	{
		public Vector3 point;

		public ContactPoint(Vector3 point)
		{
			this.point = point;
		}
	}

	public struct RaycastHit
	{
		public Transform transform;
		public Vector3 point;
		public float distance;
		public Collider collider;
	}

	public static class Physics
	{
		// Tests the ray against the box of every enabled BoxCollider on an active object; a box that
		// holds the origin is not hit (as in Unity). Returns the nearest hit within maxDistance.
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			float length = direction.magnitude;
			if (length <= 0f)
			{
				return false;
			}
			Vector3 dir = direction / length;
			bool found = false;
			foreach (BoxCollider box in Engine.FindAll<BoxCollider>())
			{
				if (!box || !box.enabled || !box.gameObject.activeInHierarchy)
				{
					continue;
				}
				Transform t = box.transform;
				Vector3 o = t.InverseTransformPoint(origin);
				Vector3 d = t.InverseTransformPoint(origin + dir) - o;
				Vector3 half = box.size * 0.5f;
				Vector3 lo = box.center - half;
				Vector3 hi = box.center + half;
				float near = float.NegativeInfinity;
				float far = float.PositiveInfinity;
				if (!Slab(o.x, d.x, lo.x, hi.x, ref near, ref far) || !Slab(o.y, d.y, lo.y, hi.y, ref near, ref far)
					|| !Slab(o.z, d.z, lo.z, hi.z, ref near, ref far))
				{
					continue;
				}
				if (near < 0f || near > maxDistance || (found && near >= hitInfo.distance))
				{
					continue;
				}
				found = true;
				hitInfo.distance = near;
				hitInfo.point = origin + dir * near;
				hitInfo.collider = box;
				hitInfo.transform = t;
			}
			return found;
		}

		static bool Slab(float o, float d, float lo, float hi, ref float near, ref float far)
		{
			if (float.IsNaN(o) || float.IsNaN(d))
			{
				return false;
			}
			float min = Math.Min(lo, hi);
			float max = Math.Max(lo, hi);
			if (Math.Abs(d) < 1e-9f)
			{
				return o >= min && o <= max;
			}
			float t1 = (min - o) / d;
			float t2 = (max - o) / d;
			near = Math.Max(near, Math.Min(t1, t2));
			far = Math.Min(far, Math.Max(t1, t2));
			return near <= far;
		}
	}
}
