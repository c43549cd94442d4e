// Engine stand-in (not the engine): the scene tree of objects and components, headless.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		string name_;
		internal bool destroyed;

		public virtual string name { get { return name_; } set { name_ = value; } }

		// A destroyed object compares equal to null and converts to false, as in the engine.
		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			if (!a || !b) return !a && !b;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode() { return base.GetHashCode(); }

		/// <summary>
		/// Destruction happens at once in this stub: the object turns false and compares equal to
		/// null as soon as the call returns, while Unity's Object.Destroy waits until after the
		/// current frame's update loop.
		/// </summary>
		public static void Destroy(Object o)
		{
			if (!o) return;
			var go = o as GameObject;
			if (go != null) go.Kill();
			else if (o is Component) ((Component)o).Remove();
			else o.destroyed = true;
		}

		/// <summary>
		/// This stub's body is empty, so nothing is kept across scene loads, whereas Unity moves
		/// the object to a scene that survives loading a new one.
		/// </summary>
		public static void DontDestroyOnLoad(Object o) { }

		internal Object Copy()
		{
			var o = (Object)MemberwiseClone();
			o.destroyed = false;
			return o;
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			var go = original as GameObject;
			var c = original as Component;
			if (go == null && c == null) return (T)original.Copy();
			var map = new Dictionary<object, object>();
			var copied = GameObject.CloneTree(go ?? c.gameObject, map);
			Host.roots.Add(copied);
			if (copied.activeSelf) copied.Activate();
			return (T)map[original];
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			var all = FindObjectsOfType(typeof(T));
			return all.Length == 0 ? null : (T)all[0];
		}

		// The components of that type on active objects, in the scene's order.
		public static Object[] FindObjectsOfType(Type type)
		{
			var found = new List<Object>();
			foreach (var go in Host.Objects())
				if (go.activeInHierarchy)
					foreach (var c in go.components)
						if (type.IsInstanceOfType(c)) found.Add(c);
			return found.ToArray();
		}
	}

	public class Component : Object
	{
		internal GameObject go;
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }

		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
		public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }
		public void SendMessage(string method, object arg = null) { go.SendMessage(method, arg); }

		internal virtual void Wake() { }
		internal virtual void Sleep() { }
		internal virtual void Fresh() { }

		internal void Remove()
		{
			if (go.activeInHierarchy) Sleep();
			go.components.Remove(this);
			destroyed = true;
		}
	}

	public class MissingReferenceException : Exception
	{
		public MissingReferenceException(string message) : base(message) { }
	}

	public class Behaviour : Component
	{
		bool enabled_ = true;
		internal bool awoken, started, onEnabled;

		public bool enabled {
			get { return enabled_; }
			set {
				if (destroyed) throw new MissingReferenceException("The object of type '" + GetType().Name + "' has been destroyed but you are still trying to access it.");
				if (enabled_ == value) return;
				enabled_ = value;
				if (awoken && go.activeInHierarchy) {
					if (value) Enable();
					else Disable();
				}
			}
		}

		internal bool live { get { return !destroyed && enabled_ && started && go.activeInHierarchy; } }

		internal override void Wake()
		{
			if (!awoken) {
				awoken = true;
				Host.Call(this, "Awake");
			}
			if (enabled_ && !destroyed && go.activeInHierarchy) Enable();
		}
		internal override void Sleep() { Disable(); }
		internal override void Fresh() { awoken = started = onEnabled = false; }

		void Enable()
		{
			if (onEnabled) return;
			onEnabled = true;
			Host.Call(this, "OnEnable");
		}
		void Disable()
		{
			if (!onEnabled) return;
			onEnabled = false;
			Host.Call(this, "OnDisable");
		}
	}

	public class Coroutine { }

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class MonoBehaviour : Behaviour
	{
		class Routine
		{
			public IEnumerator e;
			public int frame;
			public float until;
		}
		List<Routine> routines = new List<Routine>();

		public Coroutine StartCoroutine(IEnumerator e)
		{
			if (!go.activeInHierarchy) {
				Host.Error(new InvalidOperationException("Coroutine couldn't be started because " + go.name + " is inactive"));
				return null;
			}
			var r = new Routine { e = e };
			routines.Add(r);
			Advance(r);
			return new Coroutine();
		}

		public void StopAllCoroutines() { routines.Clear(); }

		internal override void Sleep()
		{
			base.Sleep();
			routines.Clear();
		}

		internal override void Fresh()
		{
			base.Fresh();
			routines = new List<Routine>();
		}

		// Resumes every coroutine once a frame, past its WaitForSeconds, but not in the frame it yielded.
		internal void StepCoroutines()
		{
			foreach (var r in routines.ToArray())
				if (routines.Contains(r) && r.frame != Host.frame && Time.time >= r.until)
					Advance(r);
		}

		void Advance(Routine r)
		{
			bool more = false;
			try {
				more = r.e.MoveNext();
			} catch (Exception ex) {
				Host.Error(ex);
			}
			if (!more) {
				routines.Remove(r);
				return;
			}
			r.frame = Host.frame;
			var wait = r.e.Current as WaitForSeconds;
			r.until = wait == null ? 0 : Time.time + wait.seconds;
		}
	}
}
