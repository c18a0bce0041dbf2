/*
 * Runs the LineMaster scene and checks the rings of lines added to holder meshes under meshParent
 * and the shuffles on a timer or a line limit, with their logs. It also checks the controls, the
 * GL lines of the line drawers and the camera rig's flight. Log checks rely on Debug.Log's "[frame
 * n] " prefix.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class LineMasterTests
{
	static LineMaster Master { get { return Play.Find<LineMaster> ("LineMaster"); } }

	static Mesh Holder (string name)
	{
		Transform holder = GameObject.Find ("meshParent").transform.FindChild (name);
		// Returns null when no holder of that name exists, so a test can check one was never made.
		return holder == null ? null : holder.GetComponent<MeshFilter> ().mesh;
	}

	[Fact]
	public void EachFrameAddsARingOfLinesAndANewHolderStartsAt60000Vertices ()
	{
		Play.Run ("LineMaster", "10", "--seed", "1");
		// Ten frames give nine rings, each line adding 8 vertices and 12 triangle indices.
		Assert.Equal (9 * Master.noLines * 8, Holder ("mesh_0").vertexCount);
		Assert.Equal (9 * Master.noLines * 12, Holder ("mesh_0").triangles.Length);
		Assert.DoesNotContain (new Color (), Holder ("mesh_0").colors);
		Assert.DoesNotContain (Vector3.zero, Holder ("mesh_0").normals);

		Play.Frames (70);
		// From 60000 vertices on, rings go into mesh_1.
		Assert.Equal (60000, Holder ("mesh_0").vertexCount);
		Assert.Equal (3 * Master.noLines * 8, Holder ("mesh_1").vertexCount);
	}

	[Theory]
	[InlineData (10000, 10, "exceeded 10000 lines, forcing shuffle")]
	[InlineData (1000000, 0.5f, "Timer ran out at ")]
	public void ShufflesOnTheTimerOrPastTheLineLimit (int absoluteMaxLines, float randomTime, string why)
	{
		Play.Load ("LineMaster");
		Master.absoluteMaxLines = absoluteMaxLines;
		Master.randomTime = randomTime;
		Play.Frames (120);
		Assert.Contains ("] Shuffling:", Play.logs);
		Assert.Contains (why, Play.logs);
		// Each entry is a name, three values and a flag, any of them marked with * when rerolled;
		// the first pattern wants every Param on frame 1's log line, the second on the lines after
		// the shuffle reason.
		string entry = @"\w+: \*?[^,\n]+, \*?[^,\n]+, \*?[^,\n]+, \*?(True|False)";
		System.Array all = System.Enum.GetValues (typeof (Param));
		foreach (string log in new[] {
			Regex.Match (Play.logs, @"^\[frame 1\] (" + entry + "){" + all.Length + "}\n").Value,
			Regex.Match (Play.logs, Regex.Escape (why) + @".*\n\[frame \d+\] (" + entry + @"\n){" + all.Length + "}").Value
		})
			foreach (Param param in all)
				Assert.Contains (param + ": ", log);
		Assert.Null (Holder ("mesh_1"));
		// Over 120 frames the trail would pass 40 rings, so fewer, all in mesh_0, shows the
		// shuffle cleared it.
		Assert.True (Holder ("mesh_0").vertexCount < 40 * Master.noLines * 8);
	}

	[Fact]
	public void ControlsSwapMaterialsPauseChangeTheLimitAndDrift ()
	{
		Play.Run ("LineMaster", "90", "--seed", "1", "5:A");
		foreach (string name in new[] { "mesh_0", "mesh_1" })
			Assert.Equal ("LineMat_lit", GameObject.Find ("meshParent").transform.FindChild (name).GetComponent<Renderer> ().sharedMaterial.name);

		Play.Run ("LineMaster", "20", "--seed", "1", "5:Space");
		Assert.Equal (3 * Master.noLines * 8, Holder ("mesh_0").vertexCount);
		// Space at frame 5 leaves three rings after 20 frames; pressing the A button at frame 10
		// brings the count to 14.
		Play.Run ("LineMaster", "20", "--seed", "1", "5:Space", "10:A=1");
		Assert.Equal (14 * Master.noLines * 8, Holder ("mesh_0").vertexCount);

		Play.Run ("LineMaster", "20", "--seed", "1", "5:Y=1", "7:Y=1", "9:B=1");
		// The Y presses and the B press each change absoluteMaxLines, and the change on frame 9 is
		// logged.
		Assert.Equal (10500, Master.absoluteMaxLines);
		Assert.Contains ("[frame 9] absoluteMaxLines: 10500", Play.logs);

		Play.Run ("LineMaster", "20", "--seed", "1", "5-10:Shoulder Axis=1");
		// The -6/60 is six frames of 1/60 s, frames 5 to 10 counted inclusively, at full axis.
		Assert.Equal (-6 / 60f, Master.globalSpeed.z, 5);
	}

	[Fact]
	public void LineDrawersDrawTheLastMaxLinesFrames ()
	{
		string report = Play.Run ("LineMaster", "50", "--seed", "1");
		LineDrawer left = Play.Find<LineDrawer> ("Left Camera");
		Assert.Equal (left.maxLines, left.allLines.Count);
		Assert.Equal (Master.noLines, left.allDirs [0].Length);
		// GL.lines is cleared each frame and GL.Vertex pairs vertices into lines, so this counts
		// one frame's lines.
		Assert.Equal (2 * 2 * left.maxLines * Master.noLines, GL.lines.Count);
		Assert.Contains ("GL lines: " + GL.lines.Count, report);
	}

	[Fact]
	public void CameraMoverFliesTheRig ()
	{
		Play.Run ("LineMaster", "60", "--seed", "1", "1-60:Left Stick X=1", "1-60:Left Stick Y=0.5");
		Transform rig = GameObject.Find ("Camera Rig").transform;
		Assert.Equal (new float[] { 1, 0, -19.5f }, new float[] { rig.position.x, rig.position.y, rig.position.z }, new FloatComparer ());

		Play.Run ("LineMaster", "60", "--seed", "1", "1-60:Right Stick Y=1", "1-60:Right Trigger=1", "1-60:Left Trigger=1");
		Assert.Equal (6f, GameObject.Find ("Camera Rig").transform.position.y, 3);

		Play.Run ("LineMaster", "60", "--seed", "1", "1-60:Right Stick X=1", "1-30:Shoulder Axis=1");
		rig = GameObject.Find ("Camera Rig").transform;
		Assert.Equal (50f, rig.rotation.eulerAngles.y, 2);
		Assert.Equal (-0.5f, rig.GetComponent<CameraMover> ().globalSpeed.z, 4);
		Assert.True (rig.position.z < -20);
	}
}
