/*
 * Stand-in for the game engine's UI text and its standard image effects. Nothing is rendered: they
 * hold the values that the scripts set, for the report.
 */
using UnityEngine;

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text = "";
		public Color color = new Color (1, 1, 1, 1);
	}
}

namespace UnityStandardAssets.ImageEffects
{
	public class MotionBlur : Behaviour
	{
		public float blurAmount = 0.8f;
	}

	public class Bloom : Behaviour
	{
		public float bloomThreshold = 0.5f;
		public float bloomIntensity = 0.5f;
	}
}
