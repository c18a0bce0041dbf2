/*
 * The four scenes, built in code the way the engine's scene files would hold them, each named
 * after its main script. Inspector values are chosen to show each script's work in a short run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

public static class Scenes
{
	/// <summary>
	/// The keys are the SCENE names that Player accepts. Each builder creates its objects and sets
	/// the fields that an inspector would otherwise hold.
	/// </summary>
	public static readonly Dictionary<string, Action> all = new Dictionary<string, Action> {
		{ "LineCircle", BuildLineCircle },
		{ "LineCircleOld", BuildLineCircleOld },
		{ "LineMaster", BuildLineMaster },
		{ "PlaneMaker", BuildPlaneMaker },
	};

	/// <summary>
	/// The parent is assigned after creation, and assigning a parent keeps the world position. So
	/// the child stays at the world origin, not at the parent's position.
	/// </summary>
	static GameObject Child (string name, GameObject parent)
	{
		GameObject child = new GameObject (name);
		child.transform.parent = parent.transform;
		return child;
	}

	/// <summary>
	/// The MainCamera tag is what lets Camera.main find this camera.
	/// </summary>
	static GameObject MainCamera (Vector3 position)
	{
		GameObject camera = new GameObject ("Main Camera");
		camera.tag = "MainCamera";
		camera.transform.position = position;
		camera.AddComponent<Camera> ();
		return camera;
	}

	static void BuildLineCircle ()
	{
		GameObject camera = MainCamera (new Vector3 (0, 0, -10));
		camera.AddComponent<MotionBlur> ();
		camera.AddComponent<Bloom> ();
		CameraControls controls = camera.AddComponent<CameraControls> ();

		// Only the Shader "Custom/Fader" declaration in the source is read to name the shader.
		// _Alpha starts at 0, so the fader begins transparent.
		Material fade = new Material ("Shader \"Custom/Fader\" { Properties { _Alpha (\"Alpha\", Float) = 0 } }");
		fade.SetFloat ("_Alpha", 0);
		new GameObject ("Fader").AddComponent<MeshRenderer> ().material = fade;

		LineCircle circle = new GameObject ("LineCircle").AddComponent<LineCircle> ();
		controls.lineCircle = circle;

		GameObject help = new GameObject ("HelpUI");
		HelpUI helpUI = help.AddComponent<HelpUI> ();
		// HelpUI is given the same LineCircle and CameraControls that the camera's controls use.
		helpUI.LC = circle;
		helpUI.CC = controls;
		Child ("Text", help).AddComponent<Text> ().color = new Color (1, 0.25f, 0.25f, 1);
		Child ("Image", help);

		GameObject fps = new GameObject ("FPS");
		fps.AddComponent<Text> ();
		fps.AddComponent<FPSShow> ();
	}

	static void BuildLineCircleOld ()
	{
		MainCamera (new Vector3 (0, 0, -10));
		MeshBuilderOld builder = new GameObject ("MeshHolder").AddComponent<MeshBuilderOld> ();
		// Shader.Find searches the .shader files beside the build. If none declares
		// Custom/LineCircle, it gives null and the Material constructor throws
		// ArgumentNullException. So this scene needs that file present.
		builder.mat = new Material (Shader.Find ("Custom/LineCircle"));
		builder.brightMat = new Material (Shader.Find ("Custom/LineCircle"));
		builder.maxVertices = 1000;

		GameObject ui = new GameObject ("UI");
		ui.AddComponent<UI> ();
		Child ("Text", ui).AddComponent<Text> ();
	}

	static void BuildLineMaster ()
	{
		LineMaster master = new GameObject ("LineMaster").AddComponent<LineMaster> ();
		master.noLines = 100;
		master.maxRenderedLines = 5000;
		master.absoluteMaxLines = 10000;

		GameObject rig = new GameObject ("Camera Rig");
		rig.transform.position = new Vector3 (0, 0, -20);
		rig.AddComponent<CameraMover> ();
		// The two eyes sit 0.03 to either side of the rig, 0.06 apart, and each is capped at 30
		// lines.
		master.leftCamera = Eye ("Left Camera", rig, -0.03f);
		master.rightCamera = Eye ("Right Camera", rig, 0.03f);
	}

	static LineDrawer Eye (string name, GameObject rig, float x)
	{
		GameObject eye = Child (name, rig);
		// Set after parenting, so this world position becomes a local offset of (x, 0, 0) under
		// the unrotated, unscaled rig.
		eye.transform.position = rig.transform.position + new Vector3 (x, 0, 0);
		eye.AddComponent<Camera> ();
		LineDrawer drawer = eye.AddComponent<LineDrawer> ();
		drawer.maxLines = 30;
		return drawer;
	}

	static void BuildPlaneMaker ()
	{
		// The camera starts 30 units back, and its mover is set to a radius of 20, a time of 10
		// and a wait of 1.
		MoveInCircle mover = MainCamera (new Vector3 (0, 0, -30)).AddComponent<MoveInCircle> ();
		mover.radius = 20;
		mover.time = 10;
		mover.wait = 1;

		// One material is shared by PlaneMaker's testMat and the quad's renderer, so the report
		// shows the same shader for both.
		Material planeMat = new Material ("Shader \"Custom/VertexColor\" { }");
		PlaneMaker maker = new GameObject ("PlaneMaker").AddComponent<PlaneMaker> ();
		maker.noPlanes = 50;
		maker.planeSize = 1;
		maker.sliceLifetime = 1;
		maker.parent = new GameObject ("Slices").transform;
		maker.testMat = planeMat;

		GameObject quad = new GameObject ("Quad");
		Mesh mesh = new Mesh ();
		// A unit square centred on the origin in the xy plane. The triangles 0,1,2 and 0,2,3 cover
		// it.
		mesh.vertices = new Vector3[] { new Vector3 (-0.5f, -0.5f, 0), new Vector3 (-0.5f, 0.5f, 0), new Vector3 (0.5f, 0.5f, 0), new Vector3 (0.5f, -0.5f, 0) };
		mesh.triangles = new int[] { 0, 1, 2, 0, 2, 3 };
		quad.AddComponent<MeshFilter> ().mesh = mesh;
		quad.AddComponent<MeshRenderer> ().material = planeMat;
		quad.AddComponent<FlipNormals> ();
	}
}
