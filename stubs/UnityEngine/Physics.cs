// Stand-in for the engine (UnityEngine): colliders (boxes by their bounds) and Physics queries; every
// pair of overlapping active colliders gets OnTriggerEnter once, then OnTriggerStay each frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		internal bool m_Enabled = true;
		internal Vector3 m_Size = Vector3.one;
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		// Centred on the object; a unit cube scaled by the object's scale.
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.Scale(transform.lossyScale, m_Size)); } }
	}

	internal sealed class BoxCollider : Collider { }

	public sealed class SphereCollider : Collider
	{
		public float radius { get; set; } = 0.5f;
		public override Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				float d = 2 * radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
				return new Bounds(transform.position, new Vector3(d, d, d));
			}
		}
	}

	public sealed class CharacterController : Collider
	{
		/// <summary>
		/// No collider is consulted: the object moves the full motion even into other colliders,
		/// and no flags are returned; Unity's controller stops or slides on contact and reports the
		/// sides hit.
		/// </summary>
		public CollisionFlags Move(Vector3 motion) { transform.position = transform.position + motion; return default(CollisionFlags); }
	}

	public static class Physics
	{
		static HashSet<(Collider, Collider)> mTouching = new HashSet<(Collider, Collider)>();
		internal static void Reset() { mTouching.Clear(); mIgnoredLayers.Clear(); }

		/// <summary>The project's layer collision matrix (set by the host): pairs of layers that never touch.</summary>
		static HashSet<(int, int)> mIgnoredLayers = new HashSet<(int, int)>();
		internal static void IgnoreLayers(int a, int b) { mIgnoredLayers.Add((a, b)); mIgnoredLayers.Add((b, a)); }

		static List<Collider> ActiveColliders()
		{
			List<Collider> found = new List<Collider>();
			foreach (GameObject go in Engine.Objects)
				if (!go.m_Destroyed && go.activeInHierarchy)
					foreach (Component c in go.m_Components)
						if (c is Collider && ((Collider)c).m_Enabled && !c.m_Destroyed) found.Add((Collider)c);
			return found;
		}

		const int DefaultRaycastLayers = ~(1 << 2);

		public static bool Raycast(Ray ray, out RaycastHit hit) { return Raycast(ray.origin, ray.direction, out hit, float.PositiveInfinity, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance) { return Raycast(ray.origin, ray.direction, out hit, distance, DefaultRaycastLayers); }

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance, int layerMask)
		{
			hit = new RaycastHit();
			Ray ray = new Ray(origin, direction);
			bool found = false;
			foreach (Collider c in ActiveColliders())
			{
				if ((layerMask & (1 << c.m_GameObject.layer)) == 0) continue;
				Bounds b = c.bounds;
				float d;
				// A ray that starts inside a box hits it at distance 0 here; Unity's raycasts do
				// not report colliders the ray starts inside.
				if (!b.IntersectRay(ray, out d) || d > distance || (found && d >= hit.distance)) continue;
				found = true;
				hit.m_Collider = c;
				hit.distance = d;
				hit.point = ray.GetPoint(d);
				hit.normal = -ray.direction;
				Vector3 size = b.size, min = b.min;
				// Unity gives the surface normal and, except on a MeshCollider, a zero
				// textureCoord; here the normal is the reversed ray and the coordinate is the
				// hit's x and y fraction across the box, so x 1.5 on a box from 1 to 3 gives u
				// 0.25.
				hit.m_TextureCoord = new Vector2(size.x > 0 ? (hit.point.x - min.x) / size.x : 0, size.y > 0 ? (hit.point.y - min.y) / size.y : 0);
			}
			return found;
		}

		public static bool CheckSphere(Vector3 position, float radius, int layerMask)
		{
			Bounds sphere = new Bounds(position, new Vector3(radius * 2, radius * 2, radius * 2));
			foreach (Collider c in ActiveColliders())
				if ((layerMask & (1 << c.m_GameObject.layer)) != 0 && c.bounds.Intersects(sphere)) return true;
			return false;
		}

		internal static void Triggers()
		{
			List<Collider> all = ActiveColliders();
			Bounds[] bounds = new Bounds[all.Count];
			for (int i = 0; i < all.Count; i++) bounds[i] = all[i].bounds;
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			List<(Collider, Collider)> order = new List<(Collider, Collider)>();
			for (int i = 0; i < all.Count; i++)
				for (int j = i + 1; j < all.Count; j++)
					if (all[i].m_GameObject != all[j].m_GameObject && bounds[i].Intersects(bounds[j]) && !mIgnoredLayers.Contains((all[i].m_GameObject.layer, all[j].m_GameObject.layer)))
						{ now.Add((all[i], all[j])); order.Add((all[i], all[j])); }
			foreach (var pair in order)
			{
				if (pair.Item1.m_Destroyed || pair.Item2.m_Destroyed) continue;
				string message = mTouching.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter";
				if (pair.Item1.m_GameObject.activeInHierarchy) Engine.Send(pair.Item1.m_GameObject, message, pair.Item2, true);
				if (pair.Item2.m_GameObject.activeInHierarchy && !pair.Item1.m_Destroyed) Engine.Send(pair.Item2.m_GameObject, message, pair.Item1, true);
			}
			mTouching = now;
		}
	}
}
