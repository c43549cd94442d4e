// Engine stand-in (not the engine): the frame loop that the host drives, time, screen, input and the application.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	// The host's entry: one Frame() advances Time by a fixed step and runs one frame.
	public static class Host
	{
		public static float step = 1f / 30f;
		public static bool quit;
		// Exceptions thrown by scripts: printed and kept, and the frame goes on, as in the engine.
		public static readonly List<Exception> errors = new List<Exception>();
		internal static readonly List<GameObject> roots = new List<GameObject>();
		internal static int frame;
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		public static void Frame()
		{
			frame++;
			Time.deltaTime = step;
			Time.time += step;
			var all = Behaviours();
			foreach (var b in all)
				if (!b.destroyed && b.enabled && !b.started && b.gameObject.activeInHierarchy) {
					b.started = true;
					Call(b, "Start");
				}
			foreach (var b in all)
				if (b.live) Call(b, "Update");
			foreach (var b in all)
				if (!b.destroyed && b.gameObject.activeInHierarchy) b.StepCoroutines();
			foreach (var b in all)
				if (b.live) Call(b, "LateUpdate");
			Input.Clear();
		}

		public static void Run(float seconds)
		{
			for (float t = step / 2; t < seconds && !quit; t += step)
				Frame();
		}

		// Unloads the scene: every object is disabled and destroyed, and time starts again.
		public static void Reset()
		{
			while (roots.Count > 0)
				roots[roots.Count - 1].Kill();
			PlayerPrefs.Save();
			PlayerPrefs.Unload();
			Time.time = 0;
			frame = 0;
			quit = false;
			errors.Clear();
			Input.Clear();
		}

		// A mouse click at a point of the screen, for the next frame.
		public static void Click(Vector3 screenPoint)
		{
			Input.mousePosition = screenPoint;
			Input.fire1Up = true;
		}

		// A key pressed, for the next frame.
		public static void Press(KeyCode key) { Input.keyDown = key; }

		public static void Pause(bool paused)
		{
			foreach (var b in Behaviours())
				if (b.live) Call(b, "OnApplicationPause", paused);
		}

		internal static IEnumerable<GameObject> Objects()
		{
			var stack = new Stack<GameObject>();
			for (int i = roots.Count - 1; i >= 0; i--) stack.Push(roots[i]);
			while (stack.Count > 0) {
				var go = stack.Pop();
				yield return go;
				for (int i = go.transform.childCount - 1; i >= 0; i--) stack.Push(go.transform.GetChild(i).gameObject);
			}
		}

		static List<MonoBehaviour> Behaviours()
		{
			var all = new List<MonoBehaviour>();
			foreach (var go in Objects())
				foreach (var c in go.components)
					if (c is MonoBehaviour) all.Add((MonoBehaviour)c);
			return all;
		}

		// A method found by name, public or not, on the type or its bases up to the engine's own.
		internal static MethodInfo Method(Type type, string name)
		{
			string key = type.FullName + ":" + name;
			MethodInfo m;
			if (methods.TryGetValue(key, out m)) return m;
			for (var t = type; m == null && t != null && t.Assembly != typeof(Host).Assembly; t = t.BaseType)
				foreach (var candidate in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (candidate.Name == name && candidate.GetParameters().Length <= 1) {
						m = candidate;
						break;
					}
			return methods[key] = m;
		}

		internal static void Call(Component c, string name, params object[] args)
		{
			var m = Method(c.GetType(), name);
			if (m != null && m.GetParameters().Length == args.Length) Invoke(c, m, args);
		}

		internal static void Invoke(Component c, MethodInfo m, object[] args)
		{
			try {
				m.Invoke(c, args);
			} catch (TargetInvocationException ex) {
				Error(ex.InnerException);
			}
		}

		internal static void Error(Exception ex)
		{
			errors.Add(ex);
			Console.Error.WriteLine("[error] " + ex.GetType().Name + ": " + ex.Message + Environment.NewLine + ex.StackTrace);
		}
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
	}

	// Set by the host.
	public static class Screen
	{
		public static int width = 1280;
		public static int height = 720;
		public static float dpi = 320;
	}

	public enum KeyCode { None, Escape }

	public static class Input
	{
		internal static bool fire1Up;
		internal static KeyCode keyDown;
		public static Vector3 mousePosition { get; internal set; }

		public static bool GetButtonUp(string button) { return button == "Fire1" && fire1Up; }
		public static bool GetKeyDown(KeyCode key) { return key != KeyCode.None && keyDown == key; }

		internal static void Clear()
		{
			fire1Up = false;
			keyDown = KeyCode.None;
		}
	}

	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, WebGLPlayer }

	public static class Application
	{
		public static bool isPlaying { get { return true; } }
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

		public static void Quit()
		{
			PlayerPrefs.Save();
			Host.quit = true;
			Console.WriteLine("[app] quit");
		}

		public static void OpenURL(string url) { Console.WriteLine("[app] open " + url); }

		// A renderer is not rebuilt: the file is a blank image of the screen's size.
		public static void CaptureScreenshot(string filename)
		{
			File.WriteAllBytes(filename, new Texture2D(Screen.width, Screen.height).EncodeToPNG());
			Console.WriteLine("[app] screenshot " + filename);
		}
	}

	public class TextAsset : Object
	{
		public string text { get; private set; }
		public TextAsset(string text) { this.text = text; }
	}

	public static class Resources
	{
		// Reads Resources/<name>.txt beside the program.
		public static T Load<T>(string name) where T : Object
		{
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", name + ".txt");
			if (typeof(T) != typeof(TextAsset) || !File.Exists(file)) return null;
			return (T)(Object)new TextAsset(File.ReadAllText(file));
		}
	}
}
