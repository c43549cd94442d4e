// Engine stand-in (not the engine): a perspective camera and ray casts against box colliders; nothing is rendered.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Camera projects through fieldOfView and pixelRect; Raycast keeps the nearest box hit.
	/// </summary>
	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

	public class Camera : Behaviour
	{
		public float fieldOfView = 60;
		public float orthographicSize = 5;
		public Rect rect = new Rect(0, 0, 1, 1);
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;

		// The active camera named "Main Camera".
		public static Camera main {
			get {
				// Unity picks the first enabled camera tagged MainCamera; this goes by object
				// name.
				var go = GameObject.Find("Main Camera");
				return go == null ? null : go.GetComponent<Camera>();
			}
		}

		public Rect pixelRect {
			get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); }
		}

		float focal { get { return pixelRect.height / 2 / Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2); } }

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			Rect r = pixelRect;
			return new Vector3(r.x + r.width / 2 + l.x / l.z * focal, r.y + r.height / 2 + l.y / l.z * focal, l.z);
		}

		public Ray ScreenPointToRay(Vector3 s)
		{
			Rect r = pixelRect;
			Vector3 l = new Vector3((s.x - r.x - r.width / 2) / focal, (s.y - r.y - r.height / 2) / focal, 1);
			return new Ray(transform.position, transform.rotation * l);
		}
	}

	public struct LayerMask
	{
		static readonly System.Collections.Generic.List<string> names = new System.Collections.Generic.List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
		public int value;

		public static implicit operator int(LayerMask m) { return m.value; }
		public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }

		// The project's layers: a name not yet known takes the next free layer.
		public static int NameToLayer(string name)
		{
			// Unity gives -1 for an unknown name.
			if (!names.Contains(name)) names.Add(name);
			return names.IndexOf(name);
		}

		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			foreach (var n in layerNames) mask |= 1 << NameToLayer(n);
			return mask;
		}
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public float distance;
		public Collider collider;
	}

	// A box, with world-aligned bounds.
	public class Collider : Component
	{
		public bool enabled = true;
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal bool Hit(Vector3 o, Vector3 d, out float distance)
		{
			Vector3 c = transform.TransformPoint(center), h = Vector3.Scale(transform.lossyScale, size) / 2;
			// A ray starting inside a box hits it at distance 0, whereas Unity's raycast misses
			// colliders it starts in.
			float near = 0, far = float.PositiveInfinity;
			float[] oc = { o.x - c.x, o.y - c.y, o.z - c.z }, dir = { d.x, d.y, d.z }, half = { Math.Abs(h.x), Math.Abs(h.y), Math.Abs(h.z) };
			for (int i = 0; i < 3; i++) {
				if (Math.Abs(dir[i]) < 1e-8f) {
					if (Math.Abs(oc[i]) > half[i]) { distance = 0; return false; }
					continue;
				}
				float t1 = (-half[i] - oc[i]) / dir[i], t2 = (half[i] - oc[i]) / dir[i];
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
			}
			distance = near;
			return near <= far;
		}
	}

	public class BoxCollider : Collider { }

	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hit)
		{
			// Unity's default mask leaves out Ignore Raycast; ~0 includes it.
			return Raycast(ray.origin, ray.direction, out hit, float.PositiveInfinity, ~0);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask)
		{
			hit = new RaycastHit();
			bool found = false;
			Vector3 d = direction.normalized;
			foreach (Collider col in Object.FindObjectsOfType(typeof(Collider))) {
				float dist;
				if (col.enabled && (layerMask & 1 << col.gameObject.layer) != 0 && col.Hit(origin, d, out dist) && dist <= maxDistance) {
					found = true;
					maxDistance = dist;
					hit = new RaycastHit { point = origin + d * dist, distance = dist, collider = col };
				}
			}
			return found;
		}
	}
}
