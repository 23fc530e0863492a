// Stand-in for Unity's engine (UnityEngine): colliders and Physics.Raycast as plain geometry; layers by name.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Collider types other than BoxCollider and SphereCollider keep the base Hit result of -1, so
	/// Physics.Raycast never hits them in this stub, unlike Unity, where mesh, capsule and other
	/// colliders are hit.
	/// </summary>
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		// distance along the unit ray to where it enters the collider, or -1
		internal virtual float Hit(Vector3 origin, Vector3 dir) => -1f;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;

		internal override float Hit(Vector3 origin, Vector3 dir)
		{
			Transform t = transform;
			Vector3 o = t.InverseTransformPoint(origin), d = t.InverseTransformPoint(origin + dir) - o;
			Vector3 min = center - size * 0.5f, max = center + size * 0.5f;
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				float oi = i == 0 ? o.x : i == 1 ? o.y : o.z, di = i == 0 ? d.x : i == 1 ? d.y : d.z;
				float lo = i == 0 ? min.x : i == 1 ? min.y : min.z, hi = i == 0 ? max.x : i == 1 ? max.y : max.z;
				if (Math.Abs(di) < 1e-9f)
				{
					if (oi < lo || oi > hi) return -1f;
					continue;
				}
				float t1 = (lo - oi) / di, t2 = (hi - oi) / di;
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
			}
			// a ray that starts inside does not hit, as in Unity
			return near <= far && near >= 0f ? near : -1f;
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;

		internal override float Hit(Vector3 origin, Vector3 dir)
		{
			Vector3 s = transform.lossyScale;
			float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
			Vector3 oc = origin - transform.TransformPoint(center);
			float b = Vector3.Dot(oc, dir), c = oc.sqrMagnitude - r * r;
			if (c <= 0f) return -1f;
			float disc = b * b - c;
			if (disc < 0f) return -1f;
			float t = -b - (float)Math.Sqrt(disc);
			return t >= 0f ? t : -1f;
		}
	}

	/// <summary>
	/// Only point, distance and collider are filled in this stub; Unity's RaycastHit also gives
	/// normal, transform and more.
	/// </summary>
	public struct RaycastHit
	{
		public Vector3 point { get; internal set; }
		public float distance { get; internal set; }
		public Collider collider { get; internal set; }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~4;

		// nearest enabled box or sphere collider of an active object
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = default;
			Vector3 dir = direction.normalized;
			if (dir == Vector3.zero) return false;
			float best = maxDistance;
			bool found = false;
			foreach (Object o in Engine.FindAll(typeof(Collider)))
			{
				Collider c = (Collider)o;
				// Colliders here have no isTrigger, so every enabled one on an allowed layer
				// counts as solid.
				if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
				float t = c.Hit(origin, dir);
				if (t < 0f || t > best) continue;
				best = t;
				found = true;
				hitInfo = new RaycastHit { point = origin + dir * t, distance = t, collider = c };
			}
			return found;
		}
	}

	public struct LayerMask
	{
		static readonly Dictionary<string, int> s_Layers = new Dictionary<string, int>
		{
			{ "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 },
			{ "BonusGold", 8 }, { "BonusCash", 9 },
		};
		public static int NameToLayer(string layerName) => s_Layers.TryGetValue(layerName, out int l) ? l : -1;
	}
}
