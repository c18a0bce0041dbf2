/*
 * A periodic value generator whose phase advances with elapsed game time each time Value or T is
 * read, rather than from a per-frame update. Phase t stays in [0,1), and GetFunction maps it onto
 * the chosen wave shape around Center with half-height Amplitude.
 */
using UnityEngine;

public class Oscillator
{
	public CircularFunction Function;
	public float Center;
	public float Amplitude;
	private float period;
	private float frequency;
	private float t;
	private float lastCheck;

	public Oscillator (CircularFunction f, float c, float a, float p, float ph)
	{
		Function = f;
		Center = c;
		Amplitude = a;
		// A zero period becomes infinite, which gives frequency 0, so the phase never moves.
		Period = (p == 0 ? Mathf.Infinity : p);
		t = ph;
		lastCheck = -1f;
	}

	/// <summary>
	/// Min/max form: min 2 and max 6 give Center 4 and Amplitude 2. The flag only selects this
	/// overload.
	/// </summary>
	public Oscillator (CircularFunction f, float min, float max, float p, float ph, bool minmax)
	{
		Function = f;
		Center = (max + min) / 2f;
		Amplitude = max - Center;
		Period = (p == 0 ? Mathf.Infinity : p);
		t = ph;
		lastCheck = -1f;
	}

	public float Period {
		get {return period;}
		set 
		{ 
			period = value;
			frequency = 1f / value;
		}
	}
	public float Frequency {
		get {return frequency;}
		set 
		{ 
			frequency = value;
			period = 1 / value;
		}
	}

	public float Value {
		get {
			float dT;
			// The first read counts all time since start; later reads add only the time since the
			// previous read. Reading both Value and T in one frame therefore advances the phase
			// only once.
			if (lastCheck == -1)
				dT = Time.time;
			else
				dT = Time.time - lastCheck;
			
			lastCheck = Time.time; 
			t += Frequency * dT;
			t %= 1f;
			return GetFunction ();
		}
		set { throw new UnityException ("Cannot directly set Value of an oscillator"); }
	}

	public float T {
		get {
			float dT;
			if (lastCheck == -1)
				dT = Time.time;
			else
				dT = Time.time - lastCheck;
			
			lastCheck = Time.time; 
			t += Frequency * dT;
			t %= 1f;
			return t;
		}
		set { t = Mathf.Clamp01 (value);}
	}

	private float GetFunction ()
	{
		switch (Function) {
		case CircularFunction.Sine:
			return Center + Amplitude * Mathf.Sin (t * 2 * Mathf.PI);
		case CircularFunction.Square:
			if (t < 0.5f)
				return Center - Amplitude;
			else
				return Center + Amplitude;
		case CircularFunction.Sawtooth:
			return Mathf.Lerp (Center - Amplitude, Center + Amplitude, t);
		case CircularFunction.ReverseSawtooth:
			return Mathf.Lerp (Center + Amplitude, Center - Amplitude, t);
		case CircularFunction.Triangle:
			// Triangle rises over the first half and falls over the second; t 0.75 gives the
			// midpoint, Center.
			if (t < 0.5f)
				return Mathf.Lerp (Center - Amplitude, Center + Amplitude, t * 2);
			else
				return Mathf.Lerp (Center + Amplitude, Center - Amplitude, (t - 0.5f) * 2);
		default:
			return Center + Amplitude * Mathf.Sin (t * 2 * Mathf.PI);
		}
	}
}
