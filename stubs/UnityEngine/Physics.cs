// Stand-in for Unity's physics, kept plain: every collider is its world axis-aligned box. Raycasts,
// overlap tests, rigidbodies with gravity and forces, push-out from solid boxes with contact normals,
// and the trigger and collision messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Each fixed step, Step moves the active non-kinematic bodies by their velocity, pending
	/// forces and gravity. It then pushes each body's solid colliders out of the others along one
	/// axis and records a Collision per touching pair. It keeps this step's boxes to choose the
	/// next step's axis, and passes the pairs to SendCollisions and SendTriggers. Those compare the
	/// pairs with the last step's to send Enter, Stay or Exit. Bodies only ever move here: none
	/// turns, and there is no angular motion as in Unity.
	/// </summary>
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

	public struct ContactPoint
	{
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
		public Collider thisCollider { get; internal set; }
		public Collider otherCollider { get; internal set; }
	}

	public class Collision
	{
		public Collider collider { get; internal set; }
		public Transform transform { get { return collider.transform; } }
		public GameObject gameObject { get { return collider.gameObject; } }
		public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
		public Vector3 relativeVelocity { get; internal set; }
		public ContactPoint[] contacts { get; internal set; }
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
		public float distance { get; internal set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
		public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
	}

	public abstract class Collider : Component
	{
		[SerializeField] bool m_Enabled = true;
		[SerializeField] bool m_IsTrigger;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }

		// The collider's own box before the transform is applied.
		internal abstract Bounds LocalBox { get; }

		public Bounds bounds { get { return Physics.WorldBox(transform, LocalBox); } }

		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody body = t.GetComponent<Rigidbody>();
					if (body != null)
						return body;
				}
				return null;
			}
		}

		internal bool Live { get { return !destroyed && m_Enabled && gameObject.activeInHierarchy; } }

		public Vector3 ClosestPointOnBounds(Vector3 position) { return bounds.ClosestPoint(position); }

		public float DistanceToPoint(Vector3 position) { return Mathf.Sqrt(bounds.SqrDistance(position)); }

		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			float distance;
			Vector3 normal;
			if (!Live || !bounds.IntersectRay(ray, out distance, out normal) || distance > maxDistance)
				return false;
			hitInfo = new RaycastHit { collider = this, point = ray.GetPoint(distance), normal = normal, distance = distance };
			return true;
		}
	}

	public sealed class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;

		internal override Bounds LocalBox { get { return new Bounds(center, size); } }

		// Fitted to the object's mesh when added, as Unity does.
		internal override void Attached()
		{
			MeshFilter filter = GetComponent<MeshFilter>();
			if (filter != null && filter.sharedMesh != null && filter.sharedMesh.vertices.Length > 0)
			{
				center = filter.sharedMesh.bounds.center;
				size = filter.sharedMesh.bounds.size;
			}
		}
	}

	public sealed class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;

		internal override Bounds LocalBox { get { return new Bounds(center, Vector3.one * radius * 2f); } }
	}

	public sealed class CapsuleCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
		// The axis the capsule lies along: 0 for x, 1 for y, 2 for z.
		public int direction { get; set; } = 1;

		internal override Bounds LocalBox
		{
			get
			{
				Vector3 size = Vector3.one * radius * 2f;
				size[direction] = Mathf.Max(height, radius * 2f);
				return new Bounds(center, size);
			}
		}
	}

	public sealed class MeshCollider : Collider
	{
		public Mesh sharedMesh { get; set; }

		internal override Bounds LocalBox { get { return sharedMesh != null ? sharedMesh.bounds : new Bounds(); } }

		internal override void Attached()
		{
			MeshFilter filter = GetComponent<MeshFilter>();
			if (filter != null)
				sharedMesh = filter.sharedMesh;
		}
	}

	public sealed class Rigidbody : Component
	{
		[NonSerialized] internal Vector3 pendingVelocity, pendingAcceleration;

		public Vector3 velocity { get; set; }
		public bool isKinematic { get; set; }
		public bool useGravity { get; set; } = true;
		public float mass { get; set; } = 1f;
		public float drag { get; set; }

		public Vector3 position { get { return transform.position; } set { transform.position = value; } }

		// Forces gather until the next physics step, as in Unity.
		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			if (mode == ForceMode.Force)
				pendingAcceleration += force / mass;
			else if (mode == ForceMode.Acceleration)
				pendingAcceleration += force;
			else if (mode == ForceMode.Impulse)
				pendingVelocity += force / mass;
			else
				pendingVelocity += force;
		}
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);
		const float contactOffset = 0.01f;

		public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

		static Dictionary<Tuple<Collider, Collider>, Collision> touching = new Dictionary<Tuple<Collider, Collider>, Collision>();
		static HashSet<Tuple<Collider, Collider>> overlapping = new HashSet<Tuple<Collider, Collider>>();
		static readonly Dictionary<Collider, Bounds> lastBounds = new Dictionary<Collider, Bounds>();

		/// <summary>
		/// All eight corners are taken, so a turned collider grows its box: a 1-unit cube turned
		/// 45° about y gets about 1.414 on x and z. It is then hit and touched over more space than
		/// Unity's oriented shape.
		/// </summary>
		internal static Bounds WorldBox(Transform t, Bounds local)
		{
			Matrix4x4 m = t.localToWorldMatrix;
			Vector3 c = local.center, e = local.extents;
			Bounds world = new Bounds(m.MultiplyPoint3x4(c), Vector3.zero);
			for (int i = 0; i < 8; i++)
				world.Encapsulate(m.MultiplyPoint3x4(c + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
			return world;
		}

		static List<Collider> Colliders(int layerMask)
		{
			List<Collider> list = new List<Collider>();
			foreach (GameObject go in Runtime.objects)
				if (go.activeInHierarchy && ((1 << go.layer) & layerMask) != 0)
					foreach (Component c in go.components)
					{
						Collider col = c as Collider;
						if (col != null && col.Live)
							list.Add(col);
					}
			return list;
		}

		public static RaycastHit[] RaycastAll(Ray ray, float distance, int layerMask)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Collider c in Colliders(layerMask))
			{
				RaycastHit hit;
				if (c.Raycast(ray, out hit, distance))
					hits.Add(hit);
			}
			return hits.ToArray();
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = new RaycastHit();
			bool found = false;
			foreach (RaycastHit hit in RaycastAll(ray, distance, layerMask))
				if (!found || hit.distance < hitInfo.distance)
				{
					hitInfo = hit;
					found = true;
				}
			return found;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			if (direction.sqrMagnitude < 1E-12f)
			{
				hitInfo = new RaycastHit();
				return false;
			}
			return Raycast(new Ray(origin, direction), out hitInfo, distance, layerMask);
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius)
		{
			return Colliders(~0).FindAll(c => c.bounds.SqrDistance(position) <= radius * radius).ToArray();
		}

		// How far two boxes overlap on each axis; negative where they are apart.
		static Vector3 Overlap(Bounds a, Bounds b)
		{
			Vector3 lo = Vector3.Max(a.min, b.min), hi = Vector3.Min(a.max, b.max);
			return hi - lo;
		}

		// Integrates the rigidbodies, pushes moving bodies out of solid boxes and sends the collision and
		// trigger messages.
		internal static void Step()
		{
			float dt = Time.fixedDeltaTime;
			List<Collider> all = Colliders(~0);
			Rigidbody[] owners = all.ConvertAll(c => c.attachedRigidbody).ToArray();
			List<Rigidbody> bodies = new List<Rigidbody>();
			foreach (GameObject go in Runtime.objects)
			{
				Rigidbody body = go.GetComponent<Rigidbody>();
				if (body != null && go.activeInHierarchy)
					bodies.Add(body);
			}
			foreach (Rigidbody body in bodies)
			{
				if (body.isKinematic)
				{
					body.pendingVelocity = body.pendingAcceleration = Vector3.zero;
					continue;
				}
				Vector3 v = body.velocity + body.pendingVelocity + body.pendingAcceleration * dt;
				if (body.useGravity)
					v += gravity * dt;
				body.velocity = v / (1f + body.drag * dt);
				body.pendingVelocity = body.pendingAcceleration = Vector3.zero;
				body.transform.position += body.velocity * dt;
			}

			Dictionary<Tuple<Collider, Collider>, Collision> now = new Dictionary<Tuple<Collider, Collider>, Collision>();
			for (int i = 0; i < bodies.Count; i++)
			{
				Rigidbody body = bodies[i];
				if (body.isKinematic)
					continue;
				for (int m = 0; m < all.Count; m++)
				{
					Collider mine = all[m];
					if (mine.isTrigger || owners[m] != body)
						continue;
					for (int o = 0; o < all.Count; o++)
					{
						Collider other = all[o];
						Rigidbody otherBody = owners[o];
						// Mass plays no part here. Of two moving bodies, only the one earlier in
						// bodies is pushed and stopped, where Unity shares the response between
						// them by mass.
						if (other.isTrigger || otherBody == body || (otherBody != null && !otherBody.isKinematic && bodies.IndexOf(otherBody) < i))
							continue;
						Bounds a = mine.bounds, b = other.bounds;
						Vector3 overlap = Overlap(a, b);
						if (overlap.x < -contactOffset || overlap.y < -contactOffset || overlap.z < -contactOffset)
							continue;
						// The boxes are pushed apart along the axis they met on: one they were apart on in
						// the last step, the least deep of those, or of all axes when there is none.
						Bounds lastA, lastB;
						Vector3 before = Overlap(lastBounds.TryGetValue(mine, out lastA) ? lastA : a, lastBounds.TryGetValue(other, out lastB) ? lastB : b);
						int axis = -1;
						for (int k = 0; k < 3; k++)
							if (before[k] <= 0f && (axis < 0 || overlap[k] < overlap[axis]))
								axis = k;
						if (axis < 0)
							axis = overlap.x < overlap.y ? (overlap.x < overlap.z ? 0 : 2) : (overlap.y < overlap.z ? 1 : 2);
						Vector3 normal = Vector3.zero;
						normal[axis] = a.center[axis] >= b.center[axis] ? 1f : -1f;
						Vector3 otherVelocity = otherBody != null ? otherBody.velocity : Vector3.zero;
						Vector3 relative = otherVelocity - body.velocity;
						if (overlap[axis] > 0f)
							body.transform.position += normal * overlap[axis];
						// The whole inward part of the velocity is removed, with no bounce and no
						// friction from physic materials, unlike Unity.
						float into = Vector3.Dot(body.velocity, normal);
						if (into < 0f)
							body.velocity -= normal * into;
						Vector3 point = b.ClosestPoint(a.center);
						// A single contact is reported, the point of the other box nearest this
						// box's centre, where Unity may give several.
						now[Tuple.Create(mine, other)] = new Collision
						{
							collider = other, relativeVelocity = relative,
							contacts = new[] { new ContactPoint { point = point, normal = normal, thisCollider = mine, otherCollider = other } }
						};
					}
				}
			}
			lastBounds.Clear();
			foreach (Collider c in all)
				lastBounds[c] = c.bounds;
			SendCollisions(now);
			SendTriggers(all, owners);
		}

		static Collision Reversed(Collision c)
		{
			ContactPoint p = c.contacts[0];
			return new Collision
			{
				collider = p.thisCollider, relativeVelocity = -c.relativeVelocity,
				contacts = new[] { new ContactPoint { point = p.point, normal = -p.normal, thisCollider = p.otherCollider, otherCollider = p.thisCollider } }
			};
		}

		static void SendCollisions(Dictionary<Tuple<Collider, Collider>, Collision> now)
		{
			Dictionary<Tuple<Collider, Collider>, Collision> before = touching;
			touching = now;
			foreach (KeyValuePair<Tuple<Collider, Collider>, Collision> pair in now)
			{
				string message = before.ContainsKey(pair.Key) ? "OnCollisionStay" : "OnCollisionEnter";
				Runtime.SendPhysics(pair.Key.Item1.gameObject, message, pair.Value);
				Runtime.SendPhysics(pair.Key.Item2.gameObject, message, Reversed(pair.Value));
			}
			foreach (KeyValuePair<Tuple<Collider, Collider>, Collision> pair in before)
				if (!now.ContainsKey(pair.Key) && pair.Key.Item1.Live && pair.Key.Item2.Live)
				{
					Runtime.SendPhysics(pair.Key.Item1.gameObject, "OnCollisionExit", pair.Value);
					Runtime.SendPhysics(pair.Key.Item2.gameObject, "OnCollisionExit", Reversed(pair.Value));
				}
		}

		// Two boxes overlapping, one of them a trigger and one with a rigidbody, send OnTrigger messages
		// to both objects.
		static void SendTriggers(List<Collider> all, Rigidbody[] owners)
		{
			HashSet<Tuple<Collider, Collider>> now = new HashSet<Tuple<Collider, Collider>>();
			Bounds[] boxes = all.ConvertAll(c => c.bounds).ToArray();
			for (int i = 0; i < all.Count; i++)
				for (int j = i + 1; j < all.Count; j++)
				{
					if (!all[i].isTrigger && !all[j].isTrigger)
						continue;
					if ((owners[i] == null && owners[j] == null) || (owners[i] != null && owners[i] == owners[j]))
						continue;
					Vector3 overlap = Overlap(boxes[i], boxes[j]);
					if (overlap.x > 0f && overlap.y > 0f && overlap.z > 0f)
						now.Add(Tuple.Create(all[i], all[j]));
				}
			HashSet<Tuple<Collider, Collider>> before = overlapping;
			overlapping = now;
			foreach (Tuple<Collider, Collider> pair in now)
			{
				if (!pair.Item1.Live || !pair.Item2.Live)
					continue;
				string message = before.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter";
				Runtime.SendPhysics(pair.Item1.gameObject, message, pair.Item2);
				Runtime.SendPhysics(pair.Item2.gameObject, message, pair.Item1);
			}
			foreach (Tuple<Collider, Collider> pair in before)
				if (!now.Contains(pair) && pair.Item1.Live && pair.Item2.Live)
				{
					Runtime.SendPhysics(pair.Item1.gameObject, "OnTriggerExit", pair.Item2);
					Runtime.SendPhysics(pair.Item2.gameObject, "OnTriggerExit", pair.Item1);
				}
		}
	}
}
