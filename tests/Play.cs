using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>
/// Runs scenes through the player, as the host would, and steps further frames by hand.
/// </summary>
static class Play
{
	public static string logs = "";

	public static string Run (params string[] args)
	{
		GlobalTwoD.drawLines = true;
		GlobalTwoD.drawBase = true;
		FPSShow.fps = -1;
		return Capture (() => Player.Run (args, Console.Out));
	}

	/// <summary>
	/// Builds a scene without running it, so that inspector values can be set first.
	/// </summary>
	public static void Load (string scene)
	{
		Engine.Reset (1);
		Scenes.all [scene] ();
	}

	public static void Frames (int count, params KeyCode[] keys)
	{
		Frames (count, new Dictionary<string, float> (), keys);
	}

	public static void Frames (int count, Dictionary<string, float> named, params KeyCode[] keys)
	{
		Capture (() => {
			for (int i = 0; i < count; i++) {
				Input.SetFrame (keys, named);
				Engine.Frame ();
			}
		});
	}

	public static string Capture (Action action)
	{
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter ();
		Console.SetOut (output);
		try {
			action ();
		} finally {
			Console.SetOut (console);
		}
		logs = output.ToString ();
		return logs;
	}

	public static T Find<T> (string name) where T : Component
	{
		return GameObject.Find (name).GetComponent<T> ();
	}
}
