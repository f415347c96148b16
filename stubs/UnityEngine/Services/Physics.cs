// Stand-in for the Unity engine (UnityEngine): Physics.Raycast against sphere-shaped colliders, RaycastHit, colliders.
using System;

namespace UnityEngine
{
	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get; internal set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
		public Vector2 textureCoord { get; internal set; }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo,
			float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = new RaycastHit();
			bool found = false;
			foreach (Collider c in Object.FindObjectsOfType<Collider>())
			{
				if (!c || !c.enabled || !c.gameObject.activeInHierarchy || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
				RaycastHit h;
				if (c.Raycast(ray, out h, maxDistance) && (!found || h.distance < hitInfo.distance)) { hitInfo = h; found = true; }
			}
			return found;
		}
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;

		// The collider as a sphere in world space.
		internal virtual void GetSphere(out Vector3 center, out float radius) { center = transform.position; radius = 0f; }

		internal float WorldScale
		{
			get { Vector3 s = transform.lossyScale; return Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); }
		}

		// Hits the outside of the sphere only, as Unity does (a ray starting inside finds nothing).
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			Vector3 c; float r;
			GetSphere(out c, out r);
			Vector3 oc = ray.origin - c;
			float b = Vector3.Dot(oc, ray.direction), k = oc.sqrMagnitude - r * r;
			if (r <= 0f || k <= 0f || b > 0f) return false;
			float disc = b * b - k;
			if (disc < 0f) return false;
			float t = -b - Mathf.Sqrt(disc);
			if (t > maxDistance) return false;
			Vector3 p = ray.GetPoint(t), n = (p - c).normalized;
			hitInfo.point = p;
			hitInfo.normal = n;
			hitInfo.distance = t;
			hitInfo.collider = this;
			if (this is MeshCollider)
			{
				// UV of a longitude map: u = 0.5 - atan2(n.x, n.z)/(2 pi), v = 0.5 + asin(n.y)/pi, n = normal in the collider's local space.
				Vector3 ln = Quaternion.Inverse(transform.rotation) * n;
				hitInfo.textureCoord = new Vector2(0.5f - Mathf.Atan2(ln.x, ln.z) / (2f * Mathf.PI), 0.5f + Mathf.Asin(Mathf.Clamp(ln.y, -1f, 1f)) / Mathf.PI);
			}
			return true;
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;
		internal override void GetSphere(out Vector3 c, out float r) { c = transform.TransformPoint(center); r = radius * WorldScale; }
	}

	// Taken as Unity's sphere mesh: radius 0.5 around its transform.
	public sealed class MeshCollider : Collider
	{
		internal override void GetSphere(out Vector3 c, out float r) { c = transform.position; r = 0.5f * WorldScale; }
	}
}
