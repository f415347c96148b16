// Stand-in for the Unity engine (UnityEngine): Camera (perspective or orthographic projection), Screen, SleepTimeout.
namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public bool orthographic;
		public float orthographicSize = 5f;
		/// <summary>
		/// Read-only here and always the screen ratio, or 1 at zero height; Unity's Camera.aspect
		/// can also be set.
		/// </summary>
		public float aspect { get { return Screen.height > 0 ? (float)Screen.width / Screen.height : 1f; } }

		public static Camera main
		{
			get
			{
				foreach (Camera c in Object.FindObjectsOfType<Camera>())
					if (c && c.enabled && c.gameObject.activeInHierarchy && c.gameObject.tag == "MainCamera") return c;
				return null;
			}
		}

		// Half extents of the view at distance 1 (perspective) or of the view box (orthographic).
		Vector2 Half
		{
			get
			{
				float h = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
				return new Vector2(h * aspect, h);
			}
		}

		// Viewport (0..1, z = distance along forward) to camera-local space, and back.
		Vector3 ViewportToLocal(Vector3 v)
		{
			Vector2 h = Half;
			float s = orthographic ? 1f : v.z;
			return new Vector3((v.x * 2f - 1f) * h.x * s, (v.y * 2f - 1f) * h.y * s, v.z);
		}
		Vector3 LocalToViewport(Vector3 l)
		{
			Vector2 h = Half;
			float s = orthographic || l.z == 0f ? 1f : l.z;
			return new Vector3((l.x / (h.x * s) + 1f) * 0.5f, (l.y / (h.y * s) + 1f) * 0.5f, l.z);
		}
		static Vector3 ScreenToViewport(Vector3 p) { return new Vector3(p.x / Screen.width, p.y / Screen.height, p.z); }
		static Vector3 ViewportToScreen(Vector3 v) { return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z); }

		public Vector3 ViewportToWorldPoint(Vector3 v) { return transform.position + transform.rotation * ViewportToLocal(v); }
		public Vector3 WorldToViewportPoint(Vector3 w) { return LocalToViewport(Quaternion.Inverse(transform.rotation) * (w - transform.position)); }
		public Vector3 ScreenToWorldPoint(Vector3 p) { return ViewportToWorldPoint(ScreenToViewport(p)); }
		public Vector3 WorldToScreenPoint(Vector3 w) { return ViewportToScreen(WorldToViewportPoint(w)); }
		public Ray ScreenPointToRay(Vector3 p) { return ViewportPointToRay(ScreenToViewport(p)); }
		public Ray ViewportPointToRay(Vector3 v)
		{
			v.z = nearClipPlane;
			Vector3 near = ViewportToWorldPoint(v);
			return new Ray(near, orthographic ? transform.rotation * Vector3.forward : near - transform.position);
		}
	}

	public static class Screen
	{
		/// <summary>
		/// The screen is a fixed 1024 by 768 until SetSize changes it, rather than the real display
		/// size Unity reports.
		/// </summary>
		static int w = 1024, h = 768;
		public static int width { get { return w; } }
		public static int height { get { return h; } }
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
		internal static void SetSize(int width, int height) { w = width; h = height; }
	}

	public sealed class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}
}
