// Stand-in for the Unity engine's physics (Rigidbody, colliders, Physics): not Unity; the
// physics-lite of ../shared/STANDIN.md. Bodies move by their forces, gravity and drag each fixed
// step; colliders touch as spheres; contacts send trigger and collision messages.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum CollisionDetectionMode { Discrete }

	public class Rigidbody : Component
	{
		public float mass = 1;
		public float drag;
		public float angularDrag = 0.05f;
		public bool useGravity = true;
		public bool isKinematic;
		public CollisionDetectionMode collisionDetectionMode;
		public Vector3 velocity;
		public Vector3 angularVelocity;
		internal Vector3 force, torque;

		public Vector3 position { get { return transform.position; } set { transform.position = value; } }

		public void AddForce(Vector3 f) { force += f; }
		public void AddTorque(Vector3 t) { torque += t; }
	}

	public class Collider : Component
	{
		public bool isTrigger;
		public Rigidbody attachedRigidbody { get { return GetComponent<Rigidbody>(); } }

		// The contact sphere in world space.
		internal virtual Vector3 WorldCenter { get { return transform.position; } }
		internal virtual float WorldRadius { get { return 0.5f * MaxScale(); } }
		protected float MaxScale()
		{
			Vector3 s = transform.lossyScale;
			return Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
		}

		/// <summary>
		/// Every collider is tested as a sphere of WorldCenter and WorldRadius, and the hit's
		/// normal stays zero, unlike Unity, which tests the collider's real shape and fills in the
		/// surface normal.
		/// </summary>
		public virtual bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			hitInfo = new RaycastHit();
			Vector3 oc = ray.origin - WorldCenter;
			float r = WorldRadius, b = Vector3.Dot(oc, ray.direction), c = oc.sqrMagnitude - r * r;
			float disc = b * b - c;
			if (disc < 0) return false;
			float t = -b - Mathf.Sqrt(disc);
			if (t < 0) t = -b + Mathf.Sqrt(disc);
			if (t < 0 || t > distance) return false;
			hitInfo.point = ray.GetPoint(t);
			hitInfo.distance = t;
			hitInfo.collider = this;
			return true;
		}
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
		public Vector3 center;
		internal override Vector3 WorldCenter { get { return transform.TransformPoint(center); } }
		internal override float WorldRadius { get { return radius * MaxScale(); } }
	}

	public class CapsuleCollider : Collider
	{
		public float radius = 0.5f;
		public float height = 2;
		public Vector3 center;
		internal override Vector3 WorldCenter { get { return transform.TransformPoint(center); } }
		/// <summary>
		/// The capsule is tested as one sphere whose radius is the larger of radius and half the
		/// height, unlike Unity, which uses a real capsule shape.
		/// </summary>
		internal override float WorldRadius { get { return Mathf.Max(radius, height / 2) * MaxScale(); } }
	}

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh;
		internal override float WorldRadius
		{
			get
			{
				// The mesh is tested as the sphere around the local origin that holds every
				// vertex, unlike Unity, which tests against the mesh's triangles.
				if (sharedMesh == null || sharedMesh.vertices.Length == 0) return 0.5f * MaxScale();
				float r = 0;
				foreach (Vector3 v in sharedMesh.vertices) r = Mathf.Max(r, v.magnitude);
				return r * MaxScale();
			}
		}
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public Vector3 normal;
		public float distance;
		public Collider collider;
	}

	public class Collision
	{
		public GameObject gameObject;
		public Rigidbody rigidbody;
		public Collider collider;
	}

	public static class Physics
	{
		/// <summary>
		/// Gravity is fixed here, whereas Unity lets scripts change Physics.gravity.
		/// </summary>
		static readonly Vector3 gravity = new Vector3(0, -9.81f, 0);
		internal static readonly HashSet<KeyValuePair<Collider, Collider>> ignored = new HashSet<KeyValuePair<Collider, Collider>>();
		internal static readonly HashSet<KeyValuePair<Collider, Collider>> touching = new HashSet<KeyValuePair<Collider, Collider>>();

		public static void IgnoreCollision(Collider a, Collider b) { IgnoreCollision(a, b, true); }
		public static void IgnoreCollision(Collider a, Collider b, bool ignore)
		{
			if (ignore) { ignored.Add(Pair(a, b)); ignored.Add(Pair(b, a)); }
			else { ignored.Remove(Pair(a, b)); ignored.Remove(Pair(b, a)); }
		}

		static KeyValuePair<Collider, Collider> Pair(Collider a, Collider b) { return new KeyValuePair<Collider, Collider>(a, b); }

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			hitInfo = new RaycastHit();
			bool found = false;
			foreach (Collider c in LiveColliders())
			{
				RaycastHit hit;
				if (c.Raycast(ray, out hit, distance) && (!found || hit.distance < hitInfo.distance)) { hitInfo = hit; found = true; }
			}
			return found;
		}

		internal static List<Collider> LiveColliders()
		{
			List<Collider> result = new List<Collider>();
			foreach (GameObject go in Engine.scene.ToArray())
				if (!go.destroyed && go.active)
					foreach (Component c in go.components)
						if (c is Collider && !c.destroyed) result.Add((Collider)c);
			return result;
		}

		// After each FixedUpdate: move the bodies, then send the contacts that began or ended.
		internal static void Step(float dt)
		{
			foreach (GameObject go in Engine.scene.ToArray())
			{
				Rigidbody body = go.destroyed || !go.active ? null : go.GetComponent<Rigidbody>();
				if (body == null) continue;
				if (!body.isKinematic)
				{
					Vector3 v = body.velocity + body.force / body.mass * dt;
					if (body.useGravity) v += gravity * dt;
					v *= Mathf.Max(0, 1 - body.drag * dt);
					body.velocity = v;
					body.angularVelocity += body.torque / body.mass * dt;
					body.angularVelocity *= Mathf.Max(0, 1 - body.angularDrag * dt);
					if (body.angularVelocity.sqrMagnitude > 0)
						body.transform.rotation = Quaternion.AngleAxis(body.angularVelocity.magnitude * dt * Mathf.Rad2Deg, body.angularVelocity) * body.transform.rotation;
					body.transform.position += v * dt;
				}
				body.force = Vector3.zero;
				body.torque = Vector3.zero;
			}
			Contacts();
		}

		static void Contacts()
		{
			List<Collider> colliders = LiveColliders();
			Terrain terrain = Terrain.activeTerrain;
			Collider terrainCollider = terrain != null ? terrain.GetComponent<TerrainCollider>() : null;
			HashSet<KeyValuePair<Collider, Collider>> now = new HashSet<KeyValuePair<Collider, Collider>>();
			for (int i = 0; i < colliders.Count; i++)
			{
				Collider a = colliders[i];
				if (a == terrainCollider) continue;
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider b = colliders[j];
					if (b == terrainCollider || a.gameObject == b.gameObject || ignored.Contains(Pair(a, b))) continue;
					if (a.attachedRigidbody == null && b.attachedRigidbody == null) continue;
					float r = a.WorldRadius + b.WorldRadius;
					// Overlapping only records a contact here, and bodies are not pushed apart,
					// unlike Unity, which separates colliders that are not triggers.
					if ((a.WorldCenter - b.WorldCenter).sqrMagnitude <= r * r) now.Add(Pair(a, b));
				}
				if (terrainCollider != null && a.attachedRigidbody != null && a.WorldCenter.y < terrain.SampleHeight(a.WorldCenter) + terrain.transform.position.y)
					now.Add(Pair(a, terrainCollider));
			}
			foreach (KeyValuePair<Collider, Collider> pair in now)
			{
				if (touching.Contains(pair)) continue;
				touching.Add(pair);
				if (pair.Key.isTrigger || pair.Value.isTrigger)
				{
					pair.Key.gameObject.SendMessage("OnTriggerEnter", pair.Value);
					pair.Value.gameObject.SendMessage("OnTriggerEnter", pair.Key);
				}
				else
				{
					pair.Key.gameObject.SendMessage("OnCollisionEnter", new Collision { gameObject = pair.Value.gameObject, collider = pair.Value, rigidbody = pair.Value.attachedRigidbody });
					pair.Value.gameObject.SendMessage("OnCollisionEnter", new Collision { gameObject = pair.Key.gameObject, collider = pair.Key, rigidbody = pair.Key.attachedRigidbody });
				}
			}
			// When a pair stops touching, only OnTriggerExit is sent, and no Stay messages are
			// sent at all, whereas Unity also sends OnCollisionExit and the Stay messages.
			foreach (KeyValuePair<Collider, Collider> pair in new List<KeyValuePair<Collider, Collider>>(touching))
			{
				if (now.Contains(pair)) continue;
				touching.Remove(pair);
				bool aLive = !Object.IsNull(pair.Key) && !Object.IsNull(pair.Key.gameObject), bLive = !Object.IsNull(pair.Value) && !Object.IsNull(pair.Value.gameObject);
				if (pair.Key.isTrigger || pair.Value.isTrigger)
				{
					if (aLive && bLive)
					{
						pair.Key.gameObject.SendMessage("OnTriggerExit", pair.Value);
						pair.Value.gameObject.SendMessage("OnTriggerExit", pair.Key);
					}
				}
			}
		}
	}
}
