// Engine stand-in (not the engine): game objects, transforms and messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Objects form a tree of Transforms whose roots sit in Host.roots, and activity flows down
	/// that tree. SetActive and reparenting wake or sleep components only when activeInHierarchy
	/// changes, and AddComponent wakes a new component at once on an active object. Kill unlinks a
	/// tree before marking it destroyed, running OnDestroy for behaviours that woke.
	/// </summary>
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		bool active = true;
		public int layer;
		public Transform transform { get; private set; }

		public GameObject(string name) : this(name, true) { }
		GameObject(string name, bool inScene)
		{
			this.name = name;
			transform = new Transform();
			transform.go = this;
			components.Add(transform);
			if (inScene) Host.roots.Add(this);
		}

		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy {
			get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (active == value) return;
			bool was = activeInHierarchy;
			active = value;
			if (was != activeInHierarchy) {
				if (value) Activate();
				else Deactivate();
			}
		}

		// Awake and OnEnable on each component, then the children, as long as the object stays active.
		internal void Activate()
		{
			foreach (var c in components.ToArray())
				if (!c.destroyed && activeInHierarchy) c.Wake();
			foreach (var t in transform.children.ToArray())
				if (t.gameObject.active && activeInHierarchy) t.gameObject.Activate();
		}

		internal void Deactivate()
		{
			foreach (var c in components.ToArray())
				c.Sleep();
			foreach (var t in transform.children.ToArray())
				if (t.gameObject.active) t.gameObject.Deactivate();
		}

		internal void Kill()
		{
			if (destroyed) return;
			if (activeInHierarchy) Deactivate();
			if (transform.parent != null) transform.parent.children.Remove(transform);
			else Host.roots.Remove(this);
			MarkDestroyed();
		}

		void MarkDestroyed()
		{
			destroyed = true;
			foreach (var c in components) {
				// OnDestroy runs on each component that woke, while it is still there.
				var b = c as Behaviour;
				if (b != null && b.awoken) Host.Call(b, "OnDestroy");
				c.destroyed = true;
			}
			foreach (var t in transform.children) t.gameObject.MarkDestroyed();
		}

		public T AddComponent<T>() where T : Component, new()
		{
			var c = new T();
			c.go = this;
			components.Add(c);
			if (activeInHierarchy) c.Wake();
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (var c in components)
				if (c is T) return (T)(object)c;
			return default(T);
		}

		public T GetComponentInChildren<T>()
		{
			if (!activeInHierarchy) return default(T);
			T found = GetComponent<T>();
			if (found != null) return found;
			foreach (var t in transform.children) {
				found = t.gameObject.GetComponentInChildren<T>();
				if (found != null) return found;
			}
			return default(T);
		}

		public T GetComponentInParent<T>()
		{
			for (var t = transform; t != null; t = t.parent) {
				if (!t.gameObject.activeInHierarchy) continue;
				T found = t.gameObject.GetComponent<T>();
				if (found != null) return found;
			}
			return default(T);
		}

		public static GameObject Find(string name)
		{
			// Unity reads a '/' in the name as a path through children; here the whole string must
			// equal one object's name.
			foreach (var go in Host.Objects())
				if (go.name == name && go.activeInHierarchy) return go;
			return null;
		}

		// Calls the method on every behaviour of the object; a string argument is converted to the parameter's type.
		public void SendMessage(string method, object arg = null)
		{
			bool received = false;
			foreach (var c in components.ToArray()) {
				var m = Host.Method(c.GetType(), method);
				if (m == null || c.destroyed) continue;
				received = true;
				var ps = m.GetParameters();
				object[] args = new object[ps.Length];
				if (ps.Length == 1)
					args[0] = arg is string && ps[0].ParameterType != typeof(string) ? Convert.ChangeType(arg, ps[0].ParameterType) : arg;
				Host.Invoke(c, m, args);
			}
			if (!received) Host.Error(new MissingMethodException("SendMessage " + method + " has no receiver on " + name));
		}

		// A deep copy: children and components with their field values, references inside the tree pointing at the copies.
		internal static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
		{
			var all = new List<Component>();
			var copy = Clone(src, map, all);
			foreach (var c in all)
				for (var t = c.GetType(); t.Assembly != typeof(GameObject).Assembly; t = t.BaseType)
					foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						object v = f.GetValue(c), mapped;
						if (v != null && map.TryGetValue(v, out mapped)) f.SetValue(c, mapped);
					}
			return copy;
		}

		static GameObject Clone(GameObject src, Dictionary<object, object> map, List<Component> all)
		{
			var go = new GameObject(src.name, false);
			go.active = src.active;
			go.layer = src.layer;
			map[src] = go;
			map[src.transform] = go.transform;
			go.transform.localPosition = src.transform.localPosition;
			go.transform.localRotation = src.transform.localRotation;
			go.transform.localScale = src.transform.localScale;
			foreach (var c in src.components) {
				if (c is Transform) continue;
				var cc = (Component)c.Copy();
				cc.go = go;
				cc.Fresh();
				go.components.Add(cc);
				map[c] = cc;
				all.Add(cc);
			}
			foreach (var t in src.transform.children) {
				var child = Clone(t.gameObject, map, all);
				child.transform.parentRaw = go.transform;
				go.transform.children.Add(child.transform);
			}
			return go;
		}
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform parentRaw;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;
		/// <summary>
		/// Write-only here, while Unity's localEulerAngles can also be read back.
		/// </summary>
		public Vector3 localEulerAngles { set { localRotation = Quaternion.Euler(value); } }

		public int childCount { get { return children.Count; } }
		public Transform GetChild(int i) { return children[i]; }
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		public Transform root { get { return parentRaw == null ? this : parentRaw.root; } }

		public Transform Find(string name)
		{
			// Only direct children are searched by exact name, whereas Unity's Transform.Find also
			// follows paths such as a/b.
			foreach (var t in children)
				if (t.gameObject.name == name) return t;
			return null;
		}

		// Setting the parent keeps the world pose.
		public Transform parent {
			get { return parentRaw; }
			set {
				if (ReferenceEquals(value, parentRaw)) return;
				bool was = gameObject.activeInHierarchy;
				Vector3 p = position, s = lossyScale;
				Quaternion r = rotation;
				if (parentRaw != null) parentRaw.children.Remove(this);
				else Host.roots.Remove(gameObject);
				parentRaw = value;
				if (value != null) value.children.Add(this);
				else Host.roots.Add(gameObject);
				position = p;
				rotation = r;
				Vector3 ps = value == null ? Vector3.one : value.lossyScale;
				localScale = new Vector3(s.x / ps.x, s.y / ps.y, s.z / ps.z);
				bool now = gameObject.activeInHierarchy;
				if (was && !now) gameObject.Deactivate();
				if (!was && now) gameObject.Activate();
			}
		}

		public Vector3 position {
			get { return parentRaw == null ? localPosition : parentRaw.TransformPoint(localPosition); }
			set { localPosition = parentRaw == null ? value : parentRaw.InverseTransformPoint(value); }
		}

		public Quaternion rotation {
			get { return parentRaw == null ? localRotation : parentRaw.rotation * localRotation; }
			set { localRotation = parentRaw == null ? value : Quaternion.Inverse(parentRaw.rotation) * value; }
		}

		public Vector3 lossyScale {
			get { return parentRaw == null ? localScale : Vector3.Scale(parentRaw.lossyScale, localScale); }
		}

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 inParent = localPosition + localRotation * Vector3.Scale(localScale, p);
			return parentRaw == null ? inParent : parentRaw.TransformPoint(inParent);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 inParent = parentRaw == null ? p : parentRaw.InverseTransformPoint(p);
			Vector3 l = Quaternion.Inverse(localRotation) * (inParent - localPosition);
			return new Vector3(l.x / localScale.x, l.y / localScale.y, l.z / localScale.z);
		}

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}
	}
}
