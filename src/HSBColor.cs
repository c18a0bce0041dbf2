/*
 * A colour as hue, saturation and brightness, each 0 to 1, with alpha. Hue wraps round, so 1.25 is
 * the same hue as 0.25. A grey has no hue and reads back as hue 0.
 */
using UnityEngine;

public struct HSBColor
{
	public float h;
	public float s;
	public float b;
	public float a;

	public HSBColor (float h, float s, float b, float a)
	{
		this.h = h;
		this.s = s;
		this.b = b;
		this.a = a;
	}

	public HSBColor (float h, float s, float b) : this (h, s, b, 1f)
	{
	}

	public static HSBColor FromColor (Color color)
	{
		float max = Mathf.Max (color.r, Mathf.Max (color.g, color.b));
		float min = Mathf.Min (color.r, Mathf.Min (color.g, color.b));
		float range = max - min;
		HSBColor hsb = new HSBColor (0f, max > 0f ? range / max : 0f, max, color.a);

		if (range > 0f) {
			if (max == color.r)
				hsb.h = (color.g - color.b) / range;
			else if (max == color.g)
				hsb.h = 2f + (color.b - color.r) / range;
			else
				hsb.h = 4f + (color.r - color.g) / range;
			hsb.h /= 6f;
			if (hsb.h < 0f)
				hsb.h += 1f;
		}
		return hsb;
	}

	public static Color ToColor (HSBColor hsb)
	{
		// The hue picks one of six sectors; within it one channel is full, one empty and one
		// ramps between them, before saturation and brightness scale the result.
		float h = hsb.h % 1f;
		if (h < 0f)
			h += 1f;
		h *= 6f;
		int sector = (int)h % 6;
		float f = h - (int)h;
		float full = hsb.b;
		float empty = hsb.b * (1f - hsb.s);
		float falling = hsb.b * (1f - hsb.s * f);
		float rising = hsb.b * (1f - hsb.s * (1f - f));

		switch (sector) {
		case 0:
			return new Color (full, rising, empty, hsb.a);
		case 1:
			return new Color (falling, full, empty, hsb.a);
		case 2:
			return new Color (empty, full, rising, hsb.a);
		case 3:
			return new Color (empty, falling, full, hsb.a);
		case 4:
			return new Color (rising, empty, full, hsb.a);
		default:
			return new Color (full, empty, falling, hsb.a);
		}
	}

	public Color ToColor ()
	{
		return ToColor (this);
	}
}
