/*
 * The player: does the host's part. It builds the named scene, runs its frames with the input
 * events of the command line, then reports what the screen holds.
 *
 *   dotnet run --project example -- SCENE [FRAMES] [--seed N] [EVENT ...]
 *
 * EVENT is F[-G]:INPUT, held on frames F to G (only F without G): down on F, up after G. INPUT is
 * key names joined by + (C, LeftShift+C, Mouse0), or NAME=VALUE for a named axis or button, or
 * mouse=X,Y for the pointer.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

public static class Player
{
	/// <summary>
	/// One parsed EVENT argument, active on frames first through last inclusive. ParseEvent fills
	/// one kind only: one or more keys, or a single named value, or a pointer position.
	/// </summary>
	class InputEvent
	{
		public int first, last;
		public List<KeyCode> keys = new List<KeyCode> ();
		public string name;
		public float value;
		/// <summary>
		/// Nullable, so that events that do not carry a pointer leave Input.mousePosition as it
		/// was.
		/// </summary>
		public Vector3? mouse;
	}

	/// <summary>
	/// Bad arguments reach here as an ArgumentException from Run or ParseEvent and give exit code 2
	/// with the usage line. Other exceptions are not caught.
	/// </summary>
	public static int Main (string[] args)
	{
		try {
			Run (args, Console.Out);
			return 0;
		} catch (ArgumentException e) {
			Console.Error.WriteLine (e.Message);
			Console.Error.WriteLine ("usage: SCENE [FRAMES] [--seed N] [EVENT ...], SCENE one of " + string.Join (", ", Scenes.all.Keys));
			return 2;
		}
	}

	public static void Run (string[] args, TextWriter report)
	{
		if (args.Length == 0 || !Scenes.all.ContainsKey (args [0]))
			throw new ArgumentException ("unknown scene: " + (args.Length == 0 ? "none given" : args [0]));
		int frames = 600;
		// Without --seed each run gets a different seed.
		int seed = Environment.TickCount;
		List<InputEvent> events = new List<InputEvent> ();
		int given, first = 1;
		// An integer second argument is consumed as the frame count even when it is zero or
		// negative, but then 600 is kept. For example, "LineMaster 0 5:C" runs 600 frames.
		if (args.Length > 1 && int.TryParse (args [1], out given)) {
			first = 2;
			if (given > 0)
				frames = given;
		}
		for (int i = first; i < args.Length; i++) {
			// "--seed" with no integer after it is handed to ParseEvent, which rejects it because
			// it has no colon. A later --seed overrides an earlier one.
			if (args [i] == "--seed" && i + 1 < args.Length && int.TryParse (args [i + 1], out seed))
				i++;
			else
				events.Add (ParseEvent (args [i]));
		}

		// Reset comes before the scene's builder, because every new GameObject adds itself to
		// Engine.objects as it is constructed.
		Engine.Reset (seed);
		Scenes.all [args [0]] ();
		// Frames count from 1, the same numbering that event spans use. The run ends early once a
		// script sets Application.quitting.
		for (int frame = 1; frame <= frames && !Application.quitting; frame++) {
			List<KeyCode> keys = new List<KeyCode> ();
			Dictionary<string, float> named = new Dictionary<string, float> ();
			// Held keys and named values are rebuilt from nothing each frame. An event 3-5:C holds
			// C on frames 3, 4 and 5, and frame 6 sees it released. Overlapping events add their
			// keys together. For the same name, the event that comes later on the command line
			// wins. The pointer is never reset, so it stays where the last active mouse event put
			// it.
			foreach (InputEvent e in events.Where (e => e.first <= frame && frame <= e.last)) {
				keys.AddRange (e.keys);
				if (e.name != null)
					named [e.name] = e.value;
				if (e.mouse != null)
					Input.mousePosition = e.mouse.Value;
			}
			// Input must be set before Engine.Frame so that the frame's scripts read this frame's
			// state.
			Input.SetFrame (keys, named);
			Engine.Frame ();
		}
		Report (report);
	}

	static InputEvent ParseEvent (string text)
	{
		InputEvent e = new InputEvent ();
		int colon = text.IndexOf (':');
		// Text with no colon gives an empty span and is rejected. "F" alone fills both first and
		// last. "3-" fails because its empty second part does not parse.
		string[] span = colon < 0 ? new string[0] : text.Substring (0, colon).Split ('-');
		if (span.Length == 0 || span.Length > 2 || !int.TryParse (span [0], out e.first) || !int.TryParse (span [span.Length - 1], out e.last))
			throw new ArgumentException ("not an event (F[-G]:INPUT): " + text);
		string input = text.Substring (colon + 1);
		int equals = input.IndexOf ('=');
		if (equals < 0) {
			// Enum.TryParse is case-sensitive here, so "leftshift" is refused. "LeftShift+C" gives
			// two keys.
			foreach (string key in input.Split ('+')) {
				KeyCode code;
				if (!Enum.TryParse (key, out code))
					throw new ArgumentException ("unknown key: " + key + "; keys are " + string.Join (", ", Enum.GetNames (typeof(KeyCode))));
				e.keys.Add (code);
			}
			return e;
		}
		string name = input.Substring (0, equals);
		// Numbers are read with the invariant culture, so "0.5" parses under any locale. "mouse"
		// with two numbers gives a pointer at z 0. Any NAME with one number, including "mouse=3",
		// becomes a named value.
		string[] values = input.Substring (equals + 1).Split (',');
		float[] numbers = new float[values.Length];
		for (int i = 0; i < values.Length; i++) {
			if (!float.TryParse (values [i], NumberStyles.Float, CultureInfo.InvariantCulture, out numbers [i]))
				throw new ArgumentException ("not a number: " + values [i] + " in " + text);
		}
		if (name == "mouse" && numbers.Length == 2)
			e.mouse = new Vector3 (numbers [0], numbers [1], 0);
		else if (numbers.Length == 1) {
			e.name = name;
			e.value = numbers [0];
		} else
			throw new ArgumentException ("NAME=VALUE takes one number, mouse=X,Y two: " + text);
		return e;
	}

	/// <summary>
	/// Gives the optional name, then the shader, then every float property with at most four
	/// decimals, for example "(shader Custom/Fader) _Alpha=0.5".
	/// </summary>
	static string Floats (Material material)
	{
		if (material == null)
			return "none";
		string floats = string.Join (" ", material.floats.Select (p => p.Key + "=" + p.Value.ToString ("0.####", CultureInfo.InvariantCulture)));
		return (material.name == null ? "" : material.name + " ") + "(shader " + (material.shader == null ? "none" : material.shader.name) + ") " + floats;
	}

	static void Report (TextWriter report)
	{
		report.WriteLine ("Frame " + Time.frameCount + ", time " + Time.time.ToString ("0.000", CultureInfo.InvariantCulture) + " s");
		report.WriteLine ("Draws: " + Graphics.draws.Count);
		// Each recorded draw gives the mesh's vertex count, then the index count and topology of
		// submesh 0, then its material.
		foreach (KeyValuePair<Mesh, Material> draw in Graphics.draws)
			report.WriteLine ("  " + draw.Key.vertexCount + " vertices, " + draw.Key.GetIndices (0).Length + " indices, " + draw.Key.GetTopology (0) + "; material " + Floats (draw.Value));
		report.WriteLine ("GL lines: " + GL.lines.Count);
		report.WriteLine ("Objects: " + Engine.objects.Count);
		// Only roots are walked here. ReportObject recurses, so each child is printed beneath its
		// parent, indented two more spaces per level.
		foreach (GameObject root in Engine.objects.Where (o => o.transform.parent == null))
			ReportObject (report, root, "  ");
		report.WriteLine ("Screenshots: " + (Application.screenshots.Count == 0 ? "none" : string.Join (", ", Application.screenshots)));
		report.WriteLine ("Quit: " + (Application.quitting ? "yes" : "no"));
	}

	static void ReportObject (TextWriter report, GameObject o, string indent)
	{
		Transform t = o.transform;
		report.WriteLine (indent + o.name + (o.activeSelf ? "" : " (inactive)") + ": position " + t.position + ", rotation " + t.rotation.eulerAngles + ", scale " + t.localScale);
		MeshFilter filter = o.GetComponent<MeshFilter> ();
		if (filter != null && filter.mesh != null)
			report.WriteLine (indent + "  mesh: " + filter.mesh.vertexCount + " vertices, " + filter.mesh.GetIndices (0).Length + " indices");
		Renderer renderer = o.GetComponent<Renderer> ();
		if (renderer != null)
			report.WriteLine (indent + "  material: " + Floats (renderer.sharedMaterial));
		Camera camera = o.GetComponent<Camera> ();
		if (camera != null)
			report.WriteLine (indent + "  camera: size " + camera.orthographicSize.ToString ("0.###", CultureInfo.InvariantCulture));
		MotionBlur blur = o.GetComponent<MotionBlur> ();
		if (blur != null)
			report.WriteLine (indent + "  MotionBlur: " + (blur.enabled ? "on" : "off") + ", blurAmount " + blur.blurAmount);
		Bloom bloom = o.GetComponent<Bloom> ();
		if (bloom != null)
			report.WriteLine (indent + "  Bloom: " + (bloom.enabled ? "on" : "off") + ", bloomThreshold " + bloom.bloomThreshold + ", bloomIntensity " + bloom.bloomIntensity);
		Text text = o.GetComponent<Text> ();
		// Newlines are escaped so that each object's text stays on one report line.
		if (text != null)
			report.WriteLine (indent + "  Text: \"" + text.text.Replace ("\n", "\\n") + "\" " + text.color);
		foreach (Transform child in t.children)
			ReportObject (report, child.gameObject, indent + "  ");
	}
}
