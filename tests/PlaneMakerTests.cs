/*
 * Checks the PlaneMaker scene's slices of coloured planes, the camera's circling and the
 * FlipNormals winding swap. It then builds State, Value and Shuffler directly after Engine.Reset
 * to check their meshes, value shapes, Perlin sums, rerolls, log strings and draws.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PlaneMakerTests
{
	[Fact]
	public void EachFrameAddsASliceOfColouredPlanesAndOldSlicesGo ()
	{
		Play.Run ("PlaneMaker", "30", "--seed", "1");
		PlaneMaker maker = Play.Find<PlaneMaker> ("PlaneMaker");
		Transform slices = GameObject.Find ("Slices").transform;
		// Thirty frames leave thirty slices, slice_0 to slice_29, each with 8 vertices and one
		// colour per plane.
		Assert.Equal (30, slices.children.Count);
		GameObject slice = slices.children [29].gameObject;
		Assert.Equal ("slice_29", slice.name);
		Mesh mesh = slice.GetComponent<MeshFilter> ().mesh;
		Assert.Equal (8 * maker.noPlanes, mesh.vertexCount);
		Assert.Equal (maker.noPlanes, mesh.colors.Distinct ().Count ());
		Assert.Same (maker.testMat, slice.GetComponent<Renderer> ().sharedMaterial);
		Assert.Equal (10, Vector3Length (mesh.vertices [0] - maker.transform.position), 0);

		Play.Frames (90);
		// After 120 frames the count sits between 55 and 62, so older slices have gone; destroyed
		// objects leave the scene at the end of their frame and are detached from their parent.
		Assert.InRange (slices.children.Count, 55, 62);
	}

	static float Vector3Length (Vector3 v) { return v.magnitude; }

	[Fact]
	public void MoveInCircleGoesRoundAfterItsWait ()
	{
		Play.Run ("PlaneMaker", "60", "--seed", "1");
		Transform camera = Camera.main.transform;
		Assert.Equal (new Vector3 (0, 0, -30), camera.position);

		// After holding at (0, 0, −30), the camera is near x 40 after 301 more frames and back
		// near x 0 after 300 after that, with z near −30 both times.
		Play.Frames (301);
		Assert.Equal (40f, camera.position.x, 0);
		Assert.Equal (-30f, camera.position.z, 0);
		Play.Frames (300);
		Assert.Equal (0f, camera.position.x, 0);
		Assert.Equal (-30f, camera.position.z, 0);
	}

	[Fact]
	public void FlipNormalsFlipsEachTrianglesWinding ()
	{
		Play.Run ("PlaneMaker", "1", "--seed", "1");
		// Swapping the second and third index of each triangle reverses its winding: 0, 1, 2
		// becomes 0, 2, 1.
		Assert.Equal (new int[] { 0, 2, 1, 0, 3, 2 }, Play.Find<MeshFilter> ("Quad").mesh.triangles);

		Mesh odd = new Mesh ();
		odd.vertices = new Vector3[4];
		odd.triangles = new int[] { 0, 1, 2, 0, 2, 3, 1, 2, 3 };
		GameObject holder = new GameObject ("Odd");
		holder.AddComponent<MeshFilter> ().mesh = odd;
		holder.AddComponent<FlipNormals> ();
		Play.Frames (1);
		// All three triangles of the nine-index mesh come out swapped.
		Assert.Equal (new int[] { 0, 2, 1, 0, 3, 2, 1, 3, 2 }, holder.GetComponent<MeshFilter> ().mesh.triangles);
	}
}

public class CallTests
{
	[Fact]
	public void StateHoldsADoubleSidedQuadForEachLine ()
	{
		Engine.Reset (1);
		Transform parent = new GameObject ("States").transform;
		Color red = new Color (1, 0, 0, 1), blue = new Color (0, 0, 1, 1);
		new State (3, parent, new Vector3[] { new Vector3 (1, 0, 0), Vector3.zero }, new Vector3[] { new Vector3 (0, 0, 1), new Vector3 (1, 0, 0) },
			new Color[] { red, blue }, 2, 0.5f);

		GameObject state = parent.FindChild ("State_3").gameObject;
		Mesh mesh = state.GetComponent<MeshFilter> ().mesh;
		// Two lines of 8 vertices each, 4 per face of a double-sided quad, coloured by their line.
		Assert.Equal (16, mesh.vertexCount);
		Assert.Equal (new int[] { 0, 1, 2, 0, 2, 3, 4, 5, 6, 4, 6, 7 }, mesh.triangles.Take (12));
		Assert.Equal (Enumerable.Repeat (red, 8).Concat (Enumerable.Repeat (blue, 8)), mesh.colors);
		Assert.Equal (new Vector3 (0.75f, 0, 0), mesh.vertices [0]);
		Assert.Equal (new Vector3 (0, 2, 0.25f), mesh.vertices [9], new Vector3Comparer ());
		Assert.Equal (new Vector3 (0, 0, -1), mesh.normals [0]);
		Assert.Equal ("StateMat", state.GetComponent<MeshRenderer> ().sharedMaterial.name);
	}

	static Value Make (ParamMode mode)
	{
		// The ranges (5, 5), (7, 7) and (3, 3) are single points, so rerolled values are fixed and
		// can be expected exactly.
		return new Value (0, 2, 1, mode, 0.25f, new Vector2 (5, 5), new Vector2 (7, 7), new Vector2 (3, 3), new Vector3 (3, 2, 0.5f), true);
	}

	/// <summary>
	/// With 0 and 2 and phase 0.25, Linear gives 2·0.25 = 0.5, QuadIn 2·0.25² = 0.125 and QuadOut
	/// 2·(1 − 0.75²) = 0.875.
	/// </summary>
	[Theory]
	[InlineData (ParamMode.Linear, 0.5f)]
	[InlineData (ParamMode.Sine, 1f)]
	[InlineData (ParamMode.QuadIn, 0.125f)]
	[InlineData (ParamMode.QuadOut, 0.875f)]
	[InlineData (ParamMode.Triangle, 1f)]
	[InlineData (ParamMode.Square, 0f)]
	public void ValueReturnsItsModesShape (ParamMode mode, float expected)
	{
		Assert.Equal (expected, Make (mode).Return (), 5);
	}

	[Fact]
	public void ValueReturnsPerlinNoiseAndItsFractalSum ()
	{
		float p1 = Mathf.PerlinNoise (0, 0.25f), p2 = Mathf.PerlinNoise (0, 0.5f), p3 = Mathf.PerlinNoise (0, 1f);
		Assert.Equal (2 * p1, Make (ParamMode.Perlin).Return (), 5);
		Value fractal = Make (ParamMode.FractalPerlin);
		fractal.Randomize (1, 0, 0);
		// Three samples at doubling coordinates weighted 1, 0.5 and 0.25, divided by their sum
		// 1.75, scaled by 2 and offset by 5.
		Assert.Equal (5 + 2 * (p1 + 0.5f * p2 + 0.25f * p3) / 1.75f, fractal.Return (), 5);
		// The samples differ, so the sum is not a plain multiple of one sample.
		Assert.NotEqual (p1, p2);
	}

	[Fact]
	public void ValueRerollsWithinItsRangesAndLogsWhatChanged ()
	{
		Engine.Reset (1);
		Value value = Make (ParamMode.Linear);
		Assert.Equal ("X: 0, 2, 1, False", value.Randomize ("X", 0, 0, 0));
		// With all zeros nothing changes and no asterisk appears; with 1, 0, 1 every field is
		// rerolled and marked.
		Assert.Equal ("X: *5, *7, *3, *True", value.Randomize ("X", 1, 0, 1));
		Assert.Equal (5.5f, value.Return (), 5);
		Time.deltaTime = 1.5f;
		value.Update ();
		Assert.Equal (6.5f, value.Return (), 5);
		Assert.Equal ("X: *0, *2, *1, True", value.Randomize ("X", 1, 1, 0));

		// The silent overload rerolls the same way, and toggling off stops the phase.
		value.Randomize (1, 0, 1);
		Assert.Equal (6.5f, value.Return (), 5);
		Assert.False (value.toggle);
		value.Update ();
		Assert.Equal (6.5f, value.Return (), 5);
	}

	[Fact]
	public void ShufflerKeepsResetsOrDrawsAFloatAndAnInt ()
	{
		Engine.Reset (1);
		float f = 9;
		int n = 9;
		Shuffler keep = new Shuffler (0, 0, 2.6f, 1, 5);
		keep.Shuffle (ref f);
		keep.Shuffle (ref n);
		Assert.Equal (9f, f);
		Assert.Equal (9, n);

		Shuffler reset = new Shuffler (1, 1, 2.6f, 1, 5);
		reset.Shuffle (ref f);
		reset.Shuffle (ref n);
		// Resetting sets the float to 2.6 and the int to 3.
		Assert.Equal (2.6f, f);
		Assert.Equal (3, n);

		Shuffler draw = new Shuffler (1, 0, 2.6f, 1, 5);
		// Fifty draws check both stay within 1 and 5 inclusive.
		for (int i = 0; i < 50; i++) {
			draw.Shuffle (ref f);
			draw.Shuffle (ref n);
			Assert.InRange (f, 1f, 5f);
			Assert.InRange (n, 1, 5);
		}
	}
}

class Vector3Comparer : System.Collections.Generic.IEqualityComparer<Vector3>
{
	/// <summary>
	/// GetHashCode is constant so nearly equal vectors compare by Equals alone.
	/// </summary>
	public bool Equals (Vector3 a, Vector3 b) { return (a - b).magnitude < 1e-4f; }
	public int GetHashCode (Vector3 v) { return 0; }
}
