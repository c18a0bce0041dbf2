/*
 * Stand-in for the game engine: time, input, screen, application, logging, the recorded drawing
 * (Graphics and GL draw nothing; they keep what each frame draws for the report) and the frame
 * loop that calls the behaviours.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public enum KeyCode { A, B, C, F, G, L, V, Space, Escape, Slash, UpArrow, DownArrow, F12, LeftShift, RightShift, Mouse0, Mouse1, Mouse2 }

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float fixedDeltaTime { get { return 0.02f; } }
		internal static int frameCount;
	}

	public static class Screen
	{
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
	}

	public static class Cursor
	{
		public static bool visible = true;
	}

	/// <summary>
	/// Each frame the host hands in what is held: keys, and named axes and buttons with their
	/// values. A button is held while its value is not 0.
	/// </summary>
	public static class Input
	{
		static HashSet<KeyCode> held = new HashSet<KeyCode> (), wasHeld = new HashSet<KeyCode> ();
		static Dictionary<string, float> values = new Dictionary<string, float> (), lastValues = new Dictionary<string, float> ();
		public static Vector3 mousePosition;

		internal static void SetFrame (IEnumerable<KeyCode> keys, IDictionary<string, float> named)
		{
			wasHeld = held;
			held = new HashSet<KeyCode> (keys);
			lastValues = values;
			values = new Dictionary<string, float> (named);
		}

		static float Read (Dictionary<string, float> from, string name)
		{
			float value;
			return from.TryGetValue (name, out value) ? value : 0;
		}

		public static bool GetKey (KeyCode key) { return held.Contains (key); }
		public static bool GetKeyDown (KeyCode key) { return held.Contains (key) && !wasHeld.Contains (key); }
		public static float GetAxis (string name) { return Read (values, name); }
		public static bool GetButton (string name) { return Read (values, name) != 0; }
		public static bool GetButtonDown (string name) { return Read (values, name) != 0 && Read (lastValues, name) == 0; }
		public static bool GetMouseButton (int button) { return GetKey (KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown (int button) { return GetKeyDown (KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp (int button) { return !held.Contains (KeyCode.Mouse0 + button) && wasHeld.Contains (KeyCode.Mouse0 + button); }
	}

	public static class Application
	{
		public static int targetFrameRate;
		internal static List<string> screenshots = new List<string> ();
		internal static bool quitting;

		// A 1 by 1 transparent PNG: nothing is rendered here, so every screenshot is blank.
		static readonly byte[] blankImage = Convert.FromBase64String ("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");

		public static void CaptureScreenshot (string filename)
		{
			string folder = Path.GetDirectoryName (Path.GetFullPath (filename));
			Directory.CreateDirectory (folder);
			File.WriteAllBytes (filename, blankImage);
			screenshots.Add (filename);
		}

		/// <summary>
		/// The run ends after this frame.
		/// </summary>
		public static void Quit () { quitting = true; }
	}

	public static class Debug
	{
		public static void Log (object message) { Console.WriteLine ("[frame " + Time.frameCount + "] " + message); }

		public static void LogError (object message) { Console.WriteLine ("[frame " + Time.frameCount + "] Error: " + message); }

		/// <summary>
		/// Drawn in the editor's scene view only, which is not here.
		/// </summary>
		public static void DrawLine (Vector3 start, Vector3 end, Color color, float duration = 0) { }
	}

	public static class Graphics
	{
		internal static List<KeyValuePair<Mesh, Material>> draws = new List<KeyValuePair<Mesh, Material>> ();

		public static void DrawMesh (Mesh mesh, Vector3 position, Quaternion rotation, Material material, int layer)
		{
			draws.Add (new KeyValuePair<Mesh, Material> (mesh, material));
		}
	}

	public static class GL
	{
		public const int LINES = 1;
		internal static List<Vector3[]> lines = new List<Vector3[]> ();
		static Vector3? open;

		public static void PushMatrix () { }
		public static void PopMatrix () { }
		public static void Begin (int mode) { open = null; }
		public static void End () { }
		public static void Color (Color c) { }

		/// <summary>
		/// Every second vertex closes a line. The report counts lines, so colours are not kept.
		/// </summary>
		public static void Vertex (Vector3 v)
		{
			if (open == null) {
				open = v;
				return;
			}
			lines.Add (new Vector3[] { open.Value, v });
			open = null;
		}
	}

	/// <summary>
	/// The frame loop. A frame lasts 1/60 s. Before each frame's Update every fixed step that has
	/// come due runs FixedUpdate, with Time.time and Time.deltaTime reading the fixed step; Start
	/// runs first for behaviours that have not started; coroutines go on after Update; OnPostRender
	/// runs on behaviours of camera objects; destroyed objects leave the scene at the end.
	/// </summary>
	internal static class Engine
	{
		internal static List<GameObject> objects = new List<GameObject> ();
		internal static List<GameObject> doomed = new List<GameObject> ();
		static int fixedSteps;
		static Dictionary<KeyValuePair<Type, string>, MethodInfo> methods = new Dictionary<KeyValuePair<Type, string>, MethodInfo> ();

		internal static void Reset (int seed)
		{
			objects.Clear ();
			doomed.Clear ();
			fixedSteps = 0;
			Time.frameCount = 0;
			Time.time = 0;
			ClearDrawn ();
			Application.screenshots.Clear ();
			Application.quitting = false;
			Input.SetFrame (new KeyCode[0], new Dictionary<string, float> ());
			Input.mousePosition = Vector3.zero;
			Random.InitState (seed);
		}

		static void ClearDrawn ()
		{
			Graphics.draws.Clear ();
			GL.lines.Clear ();
		}

		static List<MonoBehaviour> Live ()
		{
			List<MonoBehaviour> live = new List<MonoBehaviour> ();
			foreach (GameObject o in objects.ToArray ()) {
				if (!o.activeInHierarchy)
					continue;
				foreach (Component c in o.components) {
					MonoBehaviour b = c as MonoBehaviour;
					if (b != null && b.enabled)
						live.Add (b);
				}
			}
			return live;
		}

		static void Call (string message, Predicate<MonoBehaviour> which)
		{
			foreach (MonoBehaviour b in Live ()) {
				if (!which (b) || !b.enabled || !b.gameObject.activeInHierarchy)
					continue;
				KeyValuePair<Type, string> key = new KeyValuePair<Type, string> (b.GetType (), message);
				MethodInfo method;
				if (!methods.TryGetValue (key, out method))
					methods [key] = method = b.GetType ().GetMethod (message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
				if (message == "Start")
					b.started = true;
				if (method != null)
					method.Invoke (b, BindingFlags.DoNotWrapExceptions, null, null, null);
			}
		}

		internal static void Frame ()
		{
			Time.frameCount++;
			ClearDrawn ();
			float frameTime = (Time.frameCount - 1) / 60f;
			Time.time = frameTime;
			Time.deltaTime = 1 / 60f;
			Call ("Start", b => !b.started);
			while (fixedSteps * (double)Time.fixedDeltaTime <= frameTime + 1e-6) {
				Time.time = fixedSteps * Time.fixedDeltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				fixedSteps++;
				Call ("FixedUpdate", b => b.started);
			}
			Time.time = frameTime;
			Time.deltaTime = 1 / 60f;
			Call ("Update", b => b.started);

			foreach (MonoBehaviour b in Live ()) {
				foreach (IEnumerator routine in b.coroutines.ToArray ()) {
					if (!routine.MoveNext ())
						b.coroutines.Remove (routine);
				}
			}
			Call ("OnPostRender", b => b.started && b.GetComponent<Camera> () != null);

			foreach (GameObject o in doomed.ToArray ())
				Remove (o);
			doomed.Clear ();
		}

		static void Remove (GameObject o)
		{
			foreach (Transform child in o.transform.children.ToArray ())
				Remove (child.gameObject);
			objects.Remove (o);
			o.transform.parent = null;
		}
	}
}
