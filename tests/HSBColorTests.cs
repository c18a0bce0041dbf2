/*
 * Checks that HSBColor converts to Color and back for pure hues at full saturation and brightness,
 * for a mixed colour with alpha, and for greys. Each comparison uses FloatComparer's 1e-4
 * tolerance.
 */
using UnityEngine;
using Xunit;

public class HSBColorTests
{
	/// <summary>
	/// Hues outside 0 to 1 wrap on the way back: 1.25 returns as 0.25 and -0.25 as 0.75, while
	/// their colours match those hues.
	/// </summary>
	[Theory]
	[InlineData (0f, 1f, 0f, 0f, 0f)]
	[InlineData (1f / 3, 0f, 1f, 0f, 1f / 3)]
	[InlineData (2f / 3, 0f, 0f, 1f, 2f / 3)]
	[InlineData (1f / 6, 1f, 1f, 0f, 1f / 6)]
	[InlineData (0.75f, 0.5f, 0f, 1f, 0.75f)]
	[InlineData (1.25f, 0.5f, 1f, 0f, 0.25f)]
	[InlineData (-0.25f, 0.5f, 0f, 1f, 0.75f)]
	public void HueTurnsIntoRgbAndBack (float hue, float r, float g, float b, float hueBack)
	{
		Color color = new HSBColor (hue, 1f, 1f).ToColor ();
		Assert.Equal (new float[] { r, g, b, 1f }, new float[] { color.r, color.g, color.b, color.a }, new FloatComparer ());

		HSBColor back = HSBColor.FromColor (color);
		Assert.Equal (new float[] { hueBack, 1f, 1f, 1f }, new float[] { back.h, back.s, back.b, back.a }, new FloatComparer ());
	}

	[Fact]
	public void SaturationBrightnessAndAlphaRoundTrip ()
	{
		HSBColor hsb = new HSBColor (0.4f, 0.3f, 0.6f, 0.5f);
		Color color = HSBColor.ToColor (hsb);
		// Brightness 0.6 is the largest channel, here green, and the smallest, red, is 0.6 × (1 −
		// 0.3) = 0.42.
		Assert.Equal (0.6f, color.g, 5);
		Assert.Equal (0.42f, color.r, 5);
		Assert.Equal (0.5f, color.a, 5);

		HSBColor back = HSBColor.FromColor (color);
		Assert.Equal (new float[] { 0.4f, 0.3f, 0.6f, 0.5f }, new float[] { back.h, back.s, back.b, back.a }, new FloatComparer ());
	}

	[Theory]
	[InlineData (0f)]
	[InlineData (0.5f)]
	[InlineData (1f)]
	public void GreysHaveNoHueOrSaturation (float level)
	{
		Color grey = new HSBColor (0.7f, 0f, level).ToColor ();
		Assert.Equal (new float[] { level, level, level }, new float[] { grey.r, grey.g, grey.b }, new FloatComparer ());

		// A grey carries no hue, so the 0.7 put in comes back as 0.
		HSBColor back = HSBColor.FromColor (grey);
		Assert.Equal (new float[] { 0f, 0f, level }, new float[] { back.h, back.s, back.b }, new FloatComparer ());
	}
}

class FloatComparer : System.Collections.Generic.IEqualityComparer<float>
{
	/// <summary>
	/// GetHashCode is the same for every value so near values never hash apart and Equals alone
	/// decides.
	/// </summary>
	public bool Equals (float a, float b) { return System.Math.Abs (a - b) < 1e-4f; }
	public int GetHashCode (float f) { return 0; }
}
