/*
 * Runs the LineCircleOld scene through Play and checks the trail mesh, the two draws each frame,
 * the space-bar jump between parameter sets and the text readout. It then builds LineCircleOld and
 * Parameter directly to check blending, shuffling, wave shapes and bounds. Direct tests call
 * Engine.Reset first, which seeds Random so randomised values repeat.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LineCircleOldTests
{
	static MeshBuilderOld Builder { get { return Play.Find<MeshBuilderOld> ("MeshHolder"); } }

	[Fact]
	public void TrailIsDrawnAndTrimmedPastMaxVertices ()
	{
		// Two fixed steps: the ribbons already join them.
		Play.Run ("LineCircleOld", "3", "--seed", "1");
		// Three frames fall at 0, 0.017 and 0.033 s, so fixed steps run at 0 and 0.02 s only, 0.04
		// s being past the last frame.
		Assert.Equal (12 * Builder.circle.noLines, Builder.theMesh.triangles.Length);

		Play.Run ("LineCircleOld", "300", "--seed", "1");
		Assert.Equal (2, Graphics.draws.Count);
		Assert.Same (Builder.theMesh, Graphics.draws [0].Key);
		Assert.Same (Builder.mat, Graphics.draws [0].Value);
		Assert.Equal (Builder.circle.opacity.x, Builder.mat.GetFloat ("_Factor"));
		Assert.Same (Builder.brightMat, Graphics.draws [1].Value);
		Assert.Equal (Builder.circle.opacity.y, Builder.brightMat.GetFloat ("_Factor"));
		Assert.Equal (MeshTopology.Lines, Graphics.draws [1].Key.GetTopology (0));

		int vertices = Builder.theMesh.vertexCount, indices = Builder.theMesh.triangles.Length;
		// By 300 frames the trail is at its cap: within one step's 2 * noLines vertices of
		// maxVertices, unchanged six frames on, with every index of both meshes still naming an
		// existing vertex.
		Assert.InRange (vertices, Builder.maxVertices - 2 * Builder.circle.noLines, Builder.maxVertices);
		Play.Frames (6);
		Assert.Equal (vertices, Builder.theMesh.vertexCount);
		Assert.Equal (indices, Builder.theMesh.triangles.Length);
		Assert.All (Builder.theMesh.triangles, i => Assert.InRange (i, 0, vertices - 1));
		Assert.All (Graphics.draws [1].Key.GetIndices (0), i => Assert.InRange (i, 0, vertices - 1));
	}

	[Fact]
	public void SpaceJumpsToTheNextSettings ()
	{
		Play.Run ("LineCircleOld", "31", "--seed", "1");
		LineCircleOld circle = Builder.circle;
		float[] targets = circle.parametersB.Select (p => p.center).ToArray ();
		// Frame 32 runs no fixed step; the press still counts at the next one.
		Play.Frames (1, KeyCode.Space);
		// Frame 32 falls at 31/60 ≈ 0.517 s, short of the step due at 0.52 s; frame 33 at 0.533 s
		// runs it with Space no longer held.
		Play.Frames (1);
		Assert.Equal (targets, circle.parametersA.Select (p => p.center).ToArray ());
		Assert.Equal (-1f, circle.lerpFactor);
	}

	[Fact]
	public void ReadoutListsSetAAndTheBlend ()
	{
		Play.Load ("LineCircleOld");
		// A disabled behaviour is left out of the engine's live list, so it gets neither Start nor
		// Update and the text stays empty; once enabled, the next frame runs its Start and then
		// its Update.
		Builder.enabled = false;
		Play.Frames (3);
		Text text = GameObject.Find ("UI").transform.FindChild ("Text").GetComponent<Text> ();
		Assert.Equal ("", text.text);

		Builder.enabled = true;
		Play.Frames (1);
		string[] lines = text.text.Split ('\n');
		// Eight parameters of six lines each plus the LerpFactor line; index 12 heads the third
		// parameter, index 16 is its Delta and index 48 is the last.
		Assert.Equal (8 * 6 + 1, lines.Length);
		Parameter circleR = Builder.circle.parametersA [2];
		Assert.Equal ("CircleR:            " + Mathf.Round (circleR.getValue () * 10) / 10, lines [12]);
		Assert.Equal ("  Delta:            " + Mathf.Round (circleR.amplitude * 4f / circleR.period * 10) / 10, lines [16]);
		Assert.Equal ("LineDistribution:   ", lines [18].Substring (0, 20));
		Assert.Equal ("LerpFactor: " + Mathf.Round (Builder.circle.lerpFactor * 100f) / 100f + " (0)", lines [48]);
	}
}

public class LineCircleOldRulesTests
{
	static LineCircleOld Circle (float lerpFactor)
	{
		// Zero deltaTime keeps update from moving any phase, and with every parameter Off at
		// centre 0 except B's first at 1, the first line's x reads the blend weight directly.
		Engine.Reset (1);
		Time.deltaTime = 0;
		LineCircleOld circle = new LineCircleOld (3);
		foreach (Parameter[] set in new Parameter[][] { circle.parametersA, circle.parametersB }) {
			foreach (Parameter p in set) {
				p.mode = ParameterMode.Off;
				p.center = 0;
			}
		}
		circle.parametersB [0].center = 1;
		circle.lerpFactor = lerpFactor;
		circle.update ();
		return circle;
	}

	/// <summary>
	/// The expected weights fit 4f³ below a half and 1 − 4(1 − f)³ above it: 0.25 gives 0.0625 and
	/// 0.75 gives 0.9375, while a negative factor stays at A.
	/// </summary>
	[Theory]
	[InlineData (-0.5f, 0f)]
	[InlineData (0f, 0f)]
	[InlineData (0.25f, 0.0625f)]
	[InlineData (0.5f, 0.5f)]
	[InlineData (0.75f, 0.9375f)]
	public void BlendHoldsAtAThenEasesCubicallyToB (float lerpFactor, float expected)
	{
		Assert.Equal (expected, Circle (lerpFactor).getLinePositions () [0].x, 5);
	}

	[Fact]
	public void ShuffleCopiesBIntoA ()
	{
		LineCircleOld circle = Circle (0);
		Parameter b = circle.parametersB [5];
		float[] before = { b.center, b.amplitude, b.period, b.t };
		circle.shuffle ();
		Parameter a = circle.parametersA [5];
		Assert.Equal (before, new float[] { a.center, a.amplitude, a.period, a.t });
	}

	[Theory]
	[InlineData (ParameterMode.Sine, 0.25f, 3f)]
	[InlineData (ParameterMode.Saw, 0.25f, 0f)]
	[InlineData (ParameterMode.Off, 0.25f, 1f)]
	public void ParameterModesShapeTheValue (ParameterMode mode, float t, float expected)
	{
		// With centre 1 and amplitude 2 at a quarter period, Sine gives 1 + 2·sin(π/2) = 3 and Off
		// returns the centre.
		Parameter p = new Parameter (mode, new Vector2 (-1, 3), 1);
		p.center = 1;
		p.amplitude = 2;
		p.t = t;
		Assert.Equal (expected, p.getValue (), 5);
	}

	[Fact]
	public void RandomisedWaveStaysInsideItsBounds ()
	{
		Engine.Reset (1);
		for (int i = 0; i < 200; i++) {
			Parameter p = new Parameter (ParameterMode.Sine, new Vector2 (-3, 3), 3);
			p.randomise ();
			Assert.True (p.amplitude * 4f / p.period <= p.maxSpeed + 1e-4f);
			for (float t = 0; t < 1; t += 0.125f) {
				p.t = t;
				Assert.InRange (p.getValue (), -3.0001f, 3.0001f);
			}
		}
	}

	[Fact]
	public void ContinuousSawSweepsAFullTurnAndWraps ()
	{
		Engine.Reset (1);
		Parameter p = new Parameter (ParameterMode.Saw, new Vector2 (0, Mathf.PI * 2), Mathf.PI);
		p.continuous = true;
		p.randomise (true);
		Assert.Equal (Mathf.PI * 2, p.amplitude);
		Assert.Equal (0f, p.t);
		// The expected t fits a step of deltaTime / (2 × period) with wrapping: 2.5 periods take t
		// from 0 to 1.25, which wraps to 0.25.
		Time.deltaTime = p.period * 2 * 1.25f;
		p.update ();
		Assert.Equal (0.25f, p.t, 4);
	}
}
