// Stand-in for UnityEngine physics (engine): colliders as world-aligned boxes/spheres, Physics.Raycast and trigger contacts, Rigidbody.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		internal bool m_ColliderEnabled = true;

		public bool enabled { get { return m_ColliderEnabled; } set { m_ColliderEnabled = value; } }
		public bool isTrigger { get; set; }
		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

		// Distance along the ray to where it enters this collider.
		internal virtual bool Intersect(Ray ray, out float distance) { return bounds.IntersectRay(ray, out distance); }

		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = default(RaycastHit);
			if (!Intersect(ray, out float d) || d > maxDistance) return false;
			hitInfo = new RaycastHit { m_Collider = this, point = ray.GetPoint(d), distance = d, normal = -ray.direction };
			return true;
		}

	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; } = Vector3.zero;
		public Vector3 size { get; set; } = Vector3.one;

		// The box turned into an axis-aligned world box from the transform's position and scale (rotation is ignored).
		public override Bounds bounds
		{
			get
			{
				Vector3 s = Vector3.Scale(size, transform.lossyScale);
				return new Bounds(transform.TransformPoint(center), new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
			}
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; } = Vector3.zero;
		public float radius { get; set; } = 0.5f;

		float WorldRadius
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
			}
		}

		public override Bounds bounds
		{
			get { float r = WorldRadius * 2f; return new Bounds(transform.TransformPoint(center), new Vector3(r, r, r)); }
		}

		internal override bool Intersect(Ray ray, out float distance)
		{
			distance = 0f;
			Vector3 oc = ray.origin - transform.TransformPoint(center);
			float r = WorldRadius, b = Vector3.Dot(oc, ray.direction), c = oc.sqrMagnitude - r * r;
			if (c <= 0f) return true;
			float disc = b * b - c;
			if (disc < 0f || b > 0f) return false;
			distance = -b - (float)Math.Sqrt(disc);
			return true;
		}
	}

	// Nothing simulates. Trigger contacts need one on either collider, as in Unity.
	public class Rigidbody : Component { }

	public struct RaycastHit
	{
		internal Collider m_Collider;

		public Collider collider { get { return m_Collider; } }
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = -5;

		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers); }

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			RaycastHit[] hits = RaycastAll(ray, maxDistance, layerMask);
			hitInfo = hits.Length > 0 ? hits[0] : default(RaycastHit);
			return hits.Length > 0;
		}

		// Every enabled collider on an active object in layerMask that the ray enters within maxDistance, nearest first.
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask)
		{
			var hits = new List<RaycastHit>();
			foreach (Object o in EngineHost.ActiveObjectsOfType(typeof(Collider)))
			{
				var c = (Collider)o;
				if (!c.m_ColliderEnabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
				if (c.Raycast(ray, out RaycastHit hit, maxDistance)) hits.Add(hit);
			}
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits.ToArray();
		}

		static HashSet<(Collider, Collider)> s_Touching = new HashSet<(Collider, Collider)>();

		// Once a frame: a trigger collider and another collider whose world bounds overlap, one of them with a Rigidbody,
		// get OnTriggerEnter / OnTriggerStay / OnTriggerExit(Collider other) on both objects, as Unity's physics step sends them.
		internal static void SimulateTriggers()
		{
			var colliders = new List<Collider>();
			foreach (Object o in EngineHost.ActiveObjectsOfType(typeof(Collider)))
				if (((Collider)o).m_ColliderEnabled) colliders.Add((Collider)o);
			var now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider a = colliders[i], b = colliders[j];
					if (!(a.isTrigger || b.isTrigger) || a.gameObject == b.gameObject) continue;
					if (a.attachedRigidbody == null && b.attachedRigidbody == null) continue;
					if (a.bounds.Intersects(b.bounds)) now.Add((a, b));
				}
			HashSet<(Collider, Collider)> before = s_Touching;
			s_Touching = now;
			foreach (var pair in now) SendTrigger(pair, before.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter");
			foreach (var pair in before)
				if (!now.Contains(pair)) SendTrigger(pair, "OnTriggerExit");
		}

		// To each collider's object and, as Unity does, to the object of its Rigidbody when that is a parent.
		static void SendTrigger((Collider a, Collider b) pair, string message)
		{
			SendTrigger(pair.a, pair.b, message);
			SendTrigger(pair.b, pair.a, message);
		}

		static void SendTrigger(Collider self, Collider other, string message)
		{
			if (!self || !self.gameObject.activeInHierarchy) return;
			Messages.SendToObject(self.gameObject, message, other);
			Rigidbody body = self.attachedRigidbody;
			if (body != null && body.gameObject != self.gameObject) Messages.SendToObject(body.gameObject, message, other);
		}

		internal static void ResetTriggers() { s_Touching.Clear(); }
	}
}
