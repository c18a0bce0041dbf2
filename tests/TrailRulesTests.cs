/*
 * Checks fixed numbers for oscillator wave shapes and phase, for the mesh builder's ribbon
 * triangles, colors, bounds and split at the vertex limit, and for where a line ends. Oscillator
 * and mesh tests call Engine.Reset (1) first, and mesh tests read back the meshes in
 * Graphics.draws in draw order.
 */
using UnityEngine;
using Xunit;

public class TrailRulesTests
{
	/// <summary>
	/// The expected values keep every wave between -1 and 3 around a center of 1; Sine, for
	/// example, peaks at 3 at phase 0.25 and drops to -1 at 0.75.
	/// </summary>
	[Theory]
	[InlineData (CircularFunction.Sine, 0.25f, 3f)]
	[InlineData (CircularFunction.Sine, 0.75f, -1f)]
	[InlineData (CircularFunction.Square, 0.25f, -1f)]
	[InlineData (CircularFunction.Square, 0.5f, 3f)]
	[InlineData (CircularFunction.Sawtooth, 0.25f, 0f)]
	[InlineData (CircularFunction.ReverseSawtooth, 0.25f, 2f)]
	[InlineData (CircularFunction.Triangle, 0.25f, 1f)]
	[InlineData (CircularFunction.Triangle, 0.5f, 3f)]
	[InlineData (CircularFunction.Triangle, 0.75f, 1f)]
	public void OscillatorShapesItsWaveAroundCenter (CircularFunction function, float phase, float expected)
	{
		Engine.Reset (1);
		Oscillator oscillator = new Oscillator (function, -1, 3, 0, 0, true);
		oscillator.T = phase;
		Assert.Equal (expected, oscillator.Value, 4);
	}

	[Fact]
	public void OscillatorPhaseAdvancesOncePerFrameWhateverIsRead ()
	{
		Engine.Reset (1);
		Oscillator oscillator = new Oscillator (CircularFunction.Sawtooth, 0, 1, 2, 0);
		Assert.Equal (0f, oscillator.T);
		// At time 0.5 the phase reads 0.25, so here it moves a quarter cycle each half second; at
		// 2.5 the value read is -0.5 again.
		Time.time = 0.5f;
		Assert.Equal (-0.5f, oscillator.Value, 4);
		Assert.Equal (0.25f, oscillator.T, 4);
		Assert.Equal (-0.5f, oscillator.Value, 4);
		Time.time = 1.5f;
		Assert.Equal (0.75f, oscillator.T, 4);
		Time.time = 2.5f;
		Assert.Equal (-0.5f, oscillator.Value, 4);
		Assert.Throws<UnityException> (() => oscillator.Value = 1);
	}

	static MeshBuilder Builder ()
	{
		Engine.Reset (1);
		Material material = new Material (Shader.Find ("Custom/LineCircle"));
		return new MeshBuilder (1000, material, material);
	}

	/// <summary>
	/// Gives two points per line, the i-th at (x + i, -i), so step 2 with two lines spans x 2 to 5
	/// and y 0 to -3.
	/// </summary>
	static Vector3[] Step (float x, int lines)
	{
		Vector3[] points = new Vector3[lines * 2];
		for (int i = 0; i < points.Length; i++)
			points [i] = new Vector3 (x + i, -i, 0);
		return points;
	}

	[Fact]
	public void MeshBuilderJoinsEachLineToItsLastStepWithDoubleSidedRibbons ()
	{
		MeshBuilder builder = Builder ();
		Color[] colors = { new Color (1, 0, 0, 1), new Color (0, 0, 1, 1) };
		for (int step = 0; step < 3; step++)
			builder.AddVertices (Step (step, 2), colors);
		builder.DrawMesh ();

		Mesh ribbons = Graphics.draws [0].Key, lines = Graphics.draws [1].Key;
		// Each point joins the same line's points four vertices later, by two triangles and the
		// same two reversed: 0,1,5 and 0,5,4, then 5,1,0 and 4,5,0.
		Assert.Equal (new int[] { 0, 1, 5, 0, 5, 4, 5, 1, 0, 4, 5, 0, 2, 3, 7, 2, 7, 6, 7, 3, 2, 6, 7, 2, 4, 5, 9, 4, 9, 8, 9, 5, 4, 8, 9, 4, 6, 7, 11, 6, 11, 10, 11, 7, 6, 10, 11, 6 }, ribbons.triangles);
		Assert.Equal (new int[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11 }, lines.GetIndices (0));
		// Vertex 3 is the second line's second point, so it takes the second color.
		Assert.Equal (colors [1], ribbons.colors [3]);
		Assert.Equal (new Vector2 (0, -3), builder.min);
		Assert.Equal (new Vector2 (5, 0), builder.max);
	}

	[Fact]
	public void MeshBuilderStartsANewMeshBefore65000Vertices ()
	{
		MeshBuilder builder = Builder ();
		Color[] colors = new Color[5000];
		// Console output is captured to read the vertex-limit message.
		string log = Play.Capture (() => {
			for (int step = 0; step < 6; step++)
				builder.AddVertices (Step (step, 5000), colors);
		});
		builder.DrawMesh ();

		Assert.Contains ("Exceeded vertex limit: appending new mesh (new meshCount is 2", log);
		Assert.Equal (4, Graphics.draws.Count);
		Assert.Equal (60000, Graphics.draws [0].Key.vertexCount);
		Assert.Equal (50000, Graphics.draws [1].Key.GetIndices (0).Length);
		Assert.Equal (10000, Graphics.draws [2].Key.vertexCount);
		Assert.Equal (10000, Graphics.draws [3].Key.GetIndices (0).Length);
	}

	[Fact]
	public void LineEndsItsLengthAlongItsAngle ()
	{
		// Length 2 at angle π/2 puts p2 at (1, 4, 3); angle π turns it to (-1, 2) with z
		// unchanged.
		Line line = new Line (new Vector3 (1, 2, 3), 2, new Color (), Mathf.PI / 2);
		Assert.Equal (1f, line.p2.x, 4);
		Assert.Equal (4f, line.p2.y, 4);
		Assert.Equal (3f, line.p2.z);
		line.setAngle (Mathf.PI);
		Assert.Equal (-1f, line.p2.x, 4);
		Assert.Equal (2f, line.p2.y, 4);
	}
}
