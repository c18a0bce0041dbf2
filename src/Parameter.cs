/*
 * One oscillating setting whose shape (centre, amplitude, period, phase) is drawn at random within
 * bounds and speed limits. The owner calls update each step to advance phase t, and reads
 * getValue, which maps t through the mode's wave. continuous marks a saw that always sweeps a full
 * turn.
 */
using System;
using UnityEngine;

public class Parameter
{
	public ParameterMode mode;
	public float center;
	public float amplitude;
	public float period;

	public Vector2 bounds;
	public float maxSpeed;
	public bool continuous;

	public float t;

	float minPeriod = 0.5f;

	public Parameter(ParameterMode m, Vector2 b, float s)
	{
		mode = m;
		bounds = b;
		maxSpeed = s;
		randomise(true);
	}

	public float getValue()
	{
		switch(mode)
		{
		case ParameterMode.Sine: 
			return center + amplitude * Mathf.Sin (t * Mathf.PI * 2);
		case ParameterMode.Saw:
			return Mathf.Lerp (center - amplitude, center + amplitude, t);
		case ParameterMode.Off:
			return center;
		default:
			return center;
		}
	}

	public void update()
	{
		// A full cycle of t takes 2*period seconds. Only saw wraps t, since sine is periodic
		// anyway.
		t += Time.deltaTime / (period * 2);
		if (mode == ParameterMode.Saw)
			t = t % 1f;
	}

	public void randomise()
	{
		bool flipX = false;
		int orFlip = UnityEngine.Random.Range (0, 100);
		flipX = orFlip < 0 && !continuous;
		// Draws of 71 to 99 return at once, so about 29% of rerolls keep the previous settings.
		bool doNot = orFlip > 70;
		if (doNot)
			return;

		if (flipX) {
			bounds.x *= bounds.x < 0 ? 2 : 0.5f;
			bounds.y *= bounds.y < 0 ? 0.5f : 2;
		}

		// Amplitude is at most half the span, and the centre is kept amplitude inside each bound,
		// so the wave stays within bounds. Bounds (-3,3) with amplitude 1 put the centre in
		// [-2,2].
		amplitude = 		UnityEngine.Random.Range (0f, (bounds.y - bounds.x) / 2f);
		center = 	 	 	UnityEngine.Random.Range (bounds.x + amplitude, bounds.y - amplitude);
		t =					UnityEngine.Random.Range (0f, 1f);
		if (continuous) {
			amplitude = Mathf.PI * 2;
			t = 0;
		}
		// Frequency is drawn up to maxSpeed/(4*amplitude), which keeps amplitude*4/period at or
		// below maxSpeed; the minPeriod floor only lengthens the period. Example: maxSpeed 5 and
		// amplitude 2.5 with a draw of 0.25 give period 4 and delta 2.5.
		period = 			1f / UnityEngine.Random.Range (0f, maxSpeed / (4f * amplitude));
		period = Mathf.Max (minPeriod, period);

		if (flipX) {
			bounds.x *= bounds.x < 0 ? 0.5f : 2;
			bounds.y *= bounds.y < 0 ? 2 : 0.5f;
		}
	}

	/// <summary>
	/// The same draw without the chance of keeping the old settings; force itself is not read.
	/// </summary>
	public void randomise(bool force)
	{
		amplitude = 		UnityEngine.Random.Range (0f, (bounds.y - bounds.x) / 2f);
		center = 	 	 	UnityEngine.Random.Range (bounds.x + amplitude, bounds.y - amplitude);
		t =					UnityEngine.Random.Range (0f, 1f);
		if (continuous) {
			amplitude = Mathf.PI * 2;
			t = 0;
		}
		period = 			1f / UnityEngine.Random.Range (0f, maxSpeed / (4f * amplitude));
		period = Mathf.Max (minPeriod, period);
	}
}
