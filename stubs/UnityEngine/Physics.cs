// Stand-in for Unity's physics, plain: a body with WheelColliders under it drives on flat ground like a bike,
// other bodies move by their velocity; every collider is a sphere; triggers, OverlapSphere and Raycast against the spheres.
// No solid contacts.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 centerOfMass;
		public bool isKinematic;
		public bool useGravity = true;
		/// <summary>
		/// The body is empty here, so a force never changes velocity; Unity's AddForce accelerates
		/// a non-kinematic body.
		/// </summary>
		public void AddForce(Vector3 force) { }
	}

	public class Collider : Component
	{
		public bool isTrigger;
		public bool enabled = true;
		/// <summary>Radius of the sphere that stands for this collider.</summary>
		public float radius = 0.5f;
		public Vector3 center;
		internal override bool IsEnabled { get { return enabled; } }

		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody rb = t.GetComponent<Rigidbody>();
					if (rb != null) return rb;
				}
				return null;
			}
		}
		internal Vector3 WorldCenter { get { return transform.TransformPoint(center); } }
		internal float WorldRadius { get { Vector3 s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z))); } }
	}

	public class SphereCollider : Collider { }

	public class WheelCollider : Collider
	{
		public float motorTorque, brakeTorque, steerAngle;
		/// <summary>
		/// This is fixed at true here; in Unity, isGrounded is true only while the wheel touches
		/// something.
		/// </summary>
		public bool isGrounded { get { return true; } }
	}

	public class Collision
	{
		public Collider collider;
		public Transform transform { get { return collider.transform; } }
		public GameObject gameObject { get { return collider.gameObject; } }
	}

	public struct RaycastHit
	{
		public float distance;
		public Vector3 point;
		public Collider collider;
		public Transform transform { get { return collider.transform; } }
	}

	public static class Physics
	{
		/// <summary>Forward acceleration (m/s²) per unit of rear motor torque.</summary>
		public static float torqueAcceleration = 0.2f;
		/// <summary>Deceleration (m/s²) per unit of brake torque.</summary>
		public static float brakeDeceleration = 0.1f;
		/// <summary>Rolling drag per second, as a share of the speed.</summary>
		public static float drag = 0.02f;
		/// <summary>Distance between the wheels of a bike, for its turning circle.</summary>
		public static float wheelBase = 1.5f;

		static HashSet<KeyValuePair<Collider, Collider>> touching = new HashSet<KeyValuePair<Collider, Collider>>();

		internal static void Reset() { touching.Clear(); }

		static List<T> Live<T>() where T : Component
		{
			List<T> list = new List<T>();
			foreach (GameObject go in Engine.AllLive())
				foreach (Component c in go.components)
					if (!c.destroyed && c is T && c.IsEnabled) list.Add((T)c);
			return list;
		}

		internal static void Step(float dt)
		{
			foreach (Rigidbody rb in Live<Rigidbody>())
			{
				if (rb.isKinematic) continue;
				WheelCollider[] wheels = rb.GetComponentsInChildren<WheelCollider>();
				Transform t = rb.transform;
				if (wheels.Length > 0)
				{
					float torque = 0f, brake = 0f, steer = 0f;
					foreach (WheelCollider w in wheels)
					{
						torque += w.motorTorque;
						brake = Mathf.Max(brake, w.brakeTorque);
						if (Mathf.Abs(w.steerAngle) > Mathf.Abs(steer)) steer = w.steerAngle;
					}
					Vector3 forward = new Vector3(t.forward.x, 0f, t.forward.z).normalized;
					float v = Vector3.Dot(rb.velocity, forward);
					v += (torque * torqueAcceleration - drag * v) * dt;
					float slow = brake * brakeDeceleration * dt;
					v = v > 0 ? Mathf.Max(0f, v - slow) : Mathf.Min(0f, v + slow);
					float yaw = v * Mathf.Tan(steer * Mathf.Deg2Rad) / wheelBase * Mathf.Rad2Deg * dt;
					t.rotation = Quaternion.AngleAxis(yaw, Vector3.up) * t.rotation;
					forward = new Vector3(t.forward.x, 0f, t.forward.z).normalized;
					rb.velocity = forward * v;
				}
				// Bodies move only by the velocity they hold: unlike Unity, this stub applies no
				// gravity, whatever useGravity says.
				t.position = t.position + rb.velocity * dt;
			}
			Triggers();
		}

		static void Triggers()
		{
			List<Collider> cols = Live<Collider>();
			HashSet<KeyValuePair<Collider, Collider>> now = new HashSet<KeyValuePair<Collider, Collider>>();
			List<KeyValuePair<Collider, Collider>> entered = new List<KeyValuePair<Collider, Collider>>(), stayed = new List<KeyValuePair<Collider, Collider>>();
			Rigidbody[] bodies = new Rigidbody[cols.Count];
			for (int i = 0; i < cols.Count; i++) bodies[i] = cols[i].attachedRigidbody;
			for (int i = 0; i < cols.Count; i++)
				for (int j = i + 1; j < cols.Count; j++)
				{
					Collider a = cols[i], b = cols[j];
					if (!(a.isTrigger || b.isTrigger) || ReferenceEquals(bodies[i], bodies[j])) continue;
					float r = a.WorldRadius + b.WorldRadius;
					if ((a.WorldCenter - b.WorldCenter).sqrMagnitude >= r * r) continue;
					KeyValuePair<Collider, Collider> pair = new KeyValuePair<Collider, Collider>(a, b);
					now.Add(pair);
					(touching.Contains(pair) ? stayed : entered).Add(pair);
				}
			List<KeyValuePair<Collider, Collider>> exited = new List<KeyValuePair<Collider, Collider>>();
			foreach (KeyValuePair<Collider, Collider> pair in touching)
				if (!now.Contains(pair) && !pair.Key.destroyed && !pair.Value.destroyed) exited.Add(pair);
			touching = now;
			foreach (KeyValuePair<Collider, Collider> p in entered) Tell(p, "OnTriggerEnter");
			foreach (KeyValuePair<Collider, Collider> p in stayed) Tell(p, "OnTriggerStay");
			foreach (KeyValuePair<Collider, Collider> p in exited) Tell(p, "OnTriggerExit");
		}

		// Both objects hear of it, and so do their bodies' objects.
		static void Tell(KeyValuePair<Collider, Collider> pair, string message)
		{
			TellOne(pair.Key, pair.Value, message);
			TellOne(pair.Value, pair.Key, message);
		}
		static void TellOne(Collider self, Collider other, string message)
		{
			if (self.destroyed || other.destroyed) return;
			Engine.Send(self.gameObject, message, other);
			Rigidbody rb = self.attachedRigidbody;
			if (rb != null && rb.gameObject != self.gameObject) Engine.Send(rb.gameObject, message, other);
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius)
		{
			List<Collider> list = new List<Collider>();
			foreach (Collider c in Live<Collider>())
			{
				float r = c.WorldRadius + radius;
				if ((c.WorldCenter - position).sqrMagnitude < r * r) list.Add(c);
			}
			return list.ToArray();
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance)
		{
			hitInfo = new RaycastHit();
			direction = direction.normalized;
			bool hit = false;
			foreach (Collider c in Live<Collider>())
			{
				Vector3 oc = origin - c.WorldCenter;
				float r = c.WorldRadius;
				float cc = oc.sqrMagnitude - r * r;
				if (cc <= 0f) continue;
				float b = Vector3.Dot(oc, direction);
				float disc = b * b - cc;
				if (disc < 0f) continue;
				float d = -b - Mathf.Sqrt(disc);
				if (d < 0f || d > distance || (hit && d >= hitInfo.distance)) continue;
				hit = true;
				hitInfo = new RaycastHit { distance = d, point = origin + direction * d, collider = c };
			}
			return hit;
		}
	}
}
