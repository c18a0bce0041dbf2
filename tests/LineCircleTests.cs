/*
 * Runs the LineCircle scene through Play, with keys held on chosen frames, and checks what the
 * last frame drew and how the fader behaves between patterns. It also covers the blur, glow, line,
 * fill and opacity toggles, screenshots and quitting, the camera modes, the help panel and the
 * frame-rate label.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using Xunit;

public class LineCircleTests
{
	static LineCircle Circle { get { return Play.Find<LineCircle> ("LineCircle"); } }

	static float FaderAlpha { get { return Play.Find<Renderer> ("Fader").material.GetFloat ("_Alpha"); } }

	[Fact]
	public void RingLeavesATrailOfRibbonsAndLines ()
	{
		Play.Run ("LineCircle", "60", "--seed", "1");
		// Graphics.draws is cleared at the start of every frame, so these two entries are the last
		// frame's ribbons and lines.
		Assert.Equal (2, Graphics.draws.Count);
		Mesh ribbons = Graphics.draws [0].Key, lines = Graphics.draws [1].Key;
		Assert.Equal (MeshTopology.Triangles, ribbons.GetTopology (0));
		Assert.Equal (Circle.baseOpac, Graphics.draws [0].Value.GetFloat ("_Factor"));
		Assert.Equal (MeshTopology.Lines, lines.GetTopology (0));
		Assert.Equal (Circle.lineOpac, Graphics.draws [1].Value.GetFloat ("_Factor"));

		int before = ribbons.vertexCount;
		Vector3 position = Circle.transform.position;
		Play.Frames (1);
		// One more frame adds one ring of 2 * noLines vertices, and the ring itself moves.
		Assert.Equal (before + 2 * Circle.noLines, Graphics.draws [0].Key.vertexCount);
		Assert.NotEqual (position, Circle.transform.position);
	}

	[Fact]
	public void AfterShuffleTimeTheFaderHidesANewPattern ()
	{
		Play.Run ("LineCircle", "1", "--seed", "1");
		Circle.shuffleTime = 0.2f;
		MeshBuilder first = Circle.meshBuilder;
		float highest = 0;
		// Frames run until a new MeshBuilder replaces the first, at most 150 of them, keeping the
		// fader's highest alpha, which has to reach 1 before the swap.
		for (int i = 0; i < 150 && Circle.meshBuilder == first; i++) {
			Play.Frames (1);
			highest = Mathf.Max (highest, FaderAlpha);
		}
		Assert.Equal (1f, highest);
		Assert.NotSame (first, Circle.meshBuilder);
		Play.Frames (6);
		// Six frames give five rings of 2 * noLines vertices, so one of those frames adds none to
		// the new trail.
		Assert.Equal (5 * 2 * Circle.noLines, Graphics.draws [0].Key.vertexCount);

		Play.Frames (60);
		Assert.Equal (0f, FaderAlpha);
	}

	[Fact]
	public void ShiftCSkipsAndCHolds ()
	{
		Play.Run ("LineCircle", "20", "--seed", "1", "10:LeftShift+C");
		Assert.True (FaderAlpha > 0);

		Play.Run ("LineCircle", "1", "--seed", "1");
		Circle.shuffleTime = 0.2f;
		// Pressing C right after shuffleTime is cut to 0.2 s leaves the fader at 0 sixty frames
		// later.
		Play.Frames (1, KeyCode.C);
		Play.Frames (60);
		Assert.Equal (0f, FaderAlpha);
	}

	[Fact]
	public void BTogglesBlurAndGTogglesGlow ()
	{
		Play.Run ("LineCircle", "3", "--seed", "1");
		GameObject camera = Camera.main.gameObject;
		Assert.False (camera.GetComponent<MotionBlur> ().enabled);
		Assert.True (camera.GetComponent<Bloom> ().enabled);

		// B on frame 5 and G on frame 6 each flip the state seen in the run above.
		Play.Run ("LineCircle", "10", "--seed", "1", "5:B", "6:G");
		camera = Camera.main.gameObject;
		Assert.True (camera.GetComponent<MotionBlur> ().enabled);
		Assert.False (camera.GetComponent<Bloom> ().enabled);
	}

	[Fact]
	public void LAndFDropTheLinesOrTheFillAndUpDownScaleOpacity ()
	{
		Play.Run ("LineCircle", "10", "--seed", "1", "5:L");
		Assert.Equal (MeshTopology.Triangles, Assert.Single (Graphics.draws).Key.GetTopology (0));

		Play.Run ("LineCircle", "10", "--seed", "1", "5:F");
		Assert.Equal (MeshTopology.Lines, Assert.Single (Graphics.draws).Key.GetTopology (0));

		Play.Run ("LineCircle", "10", "--seed", "1", "5:UpArrow", "7:UpArrow", "9:DownArrow");
		// Two UpArrow presses and one DownArrow leave the base material's _Factor at 1.25 times
		// baseOpac.
		Assert.Equal (Circle.baseOpac * 1.25f, Circle.meshBuilder.baseMaterial.GetFloat ("_Factor"), 5);
	}

	[Fact]
	public void F12WritesAScreenshotAndEscapeQuits ()
	{
		string report = Play.Run ("LineCircle", "100", "--seed", "1", "5:F12", "8:Escape");
		// CaptureScreenshot writes a blank image and records its path; the file is deleted so runs
		// do not leave it behind.
		string shot = Assert.Single (Application.screenshots);
		Assert.StartsWith ("../Screenshots/LineCircles_", shot);
		Assert.True (File.Exists (shot));
		File.Delete (shot);
		// Application.Quit ends the run after the current frame, so the report is for frame 8
		// though 100 frames were asked for.
		Assert.StartsWith ("Frame 8,", report);
		Assert.Contains ("Quit: yes", report);
	}

	[Fact]
	public void VCyclesTheCameraModes ()
	{
		// Fixed Dynamic frames the trail's bounds.
		Play.Run ("LineCircle", "120", "--seed", "1");
		MeshBuilder trail = Circle.meshBuilder;
		Transform camera = Camera.main.transform;
		// Precision 0 compares after rounding to whole units.
		Assert.Equal ((trail.min.x + trail.max.x) / 2, camera.position.x, 0);
		Assert.Equal ((trail.min.y + trail.max.y) / 2, camera.position.y, 0);

		// Mobile Dynamic follows the ring, and the wheel zooms out.
		Play.Run ("LineCircle", "120", "--seed", "1", "5:V");
		float size = Camera.main.orthographicSize;
		Assert.Equal (2, Play.Find<CameraControls> ("Main Camera").cameraMode);
		Assert.True (Vector3Distance (Circle.transform.position, Camera.main.transform.position) < 1.5f);
		Play.Run ("LineCircle", "120", "--seed", "1", "5:V", "10:Mouse ScrollWheel=-1");
		// One wheel step down makes the orthographic size 1.25 times larger; one step up, further
		// on, makes it 0.8 times, the inverse.
		Assert.Equal (1.25f, Camera.main.orthographicSize / size, 0.01f);

		// Static: a drag to the left moves the camera right, and the wheel zooms in.
		Play.Run ("LineCircle", "29", "--seed", "1", "5:V", "7:V");
		Assert.Equal (0, Play.Find<CameraControls> ("Main Camera").cameraMode);
		float before = Camera.main.transform.position.x;
		// mousePosition is a plain static field, so the test sets it; Mouse0 is newly held on this
		// frame, making GetMouseButtonDown true here, and stays held below while the cursor sits
		// 640 pixels to the left.
		Input.mousePosition = new Vector3 (640, 360, 0);
		Play.Frames (1, KeyCode.Mouse0);
		Input.mousePosition = new Vector3 (0, 360, 0);
		Play.Frames (20, KeyCode.Mouse0);
		Assert.True (Camera.main.transform.position.x > before + 1);
		size = Camera.main.orthographicSize;
		Play.Frames (1, new Dictionary<string, float> { { "Mouse ScrollWheel", 1 } });
		Play.Frames (60);
		Assert.Equal (0.8f, Camera.main.orthographicSize / size, 0.01f);
	}

	static float Vector3Distance (Vector3 a, Vector3 b)
	{
		// The camera's z is replaced by 0 so its depth does not count toward the distance.
		return (a - new Vector3 (b.x, b.y, 0)).magnitude;
	}

	[Fact]
	public void ShiftSlashShowsTheHelpWithStatusInTurningColours ()
	{
		Play.Run ("LineCircle", "20", "--seed", "1", "5:B", "10:LeftShift+Slash");
		Transform help = GameObject.Find ("HelpUI").transform;
		Text text = help.FindChild ("Text").GetComponent<Text> ();
		Assert.True (text.gameObject.activeSelf);
		Assert.True (help.FindChild ("Image").gameObject.activeSelf);
		Assert.Contains ("Camera Mode:    Fixed Dynamic\nBlur:           ON\nGlow:           ON\nLines:          ON\nFill:           ON\nOpacity:        5%", text.text);
		Assert.Contains ("Shift + C:      Next Pattern", text.text);
		float hue = HSBColor.FromColor (text.color).h;
		// The expected hue is 0.08 per second over eleven frames of 1/60 s, about 0.0147.
		Assert.Equal (11 * Time.deltaTime * 0.08f, hue, 4);

		Play.Frames (1, KeyCode.LeftShift, KeyCode.Slash);
		Assert.False (text.gameObject.activeSelf);
		Assert.False (help.FindChild ("Image").gameObject.activeSelf);
	}

	[Fact]
	public void FpsLabelShowsTheFrameRate ()
	{
		Play.Run ("LineCircle", "5", "--seed", "1");
		// Each frame lasts 1/60 s, so the label reads 60.
		Assert.Equal ("60", Play.Find<Text> ("FPS").text);
	}
}
