/*
 * Writes a text readout of the circle's current A settings and its blend progress every frame. It
 * finds the Text child and the MeshBuilderOld on the MeshHolder object once at Start. It then
 * waits until that builder has created its circle.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI : MonoBehaviour
{
	Text textbox;
	MeshBuilderOld builder;
	string[] names;

	void Start ()
	{
		textbox = transform.FindChild ("Text").GetComponent<Text> ();

		builder = GameObject.Find ("MeshHolder").GetComponent<MeshBuilderOld> ();

		names = new string[]{ "CenterR", "CenterT", "CircleR", "LineDistribution", "LineRotation", "LineLength", "ColorRange", "ColorOffset" };
	}

	void Update ()
	{
		if (builder.circle == null)
			return;

		textbox.text = string.Empty;

		// Names are padded to 16 characters so the values line up; LineDistribution already has 16
		// and gets no padding.
		for (int i = 0; i < names.Length; i++) {
			string spacer = string.Empty;
			for (int j = 0; j < 16 - names [i].Length; j++)
				spacer += " ";

			// Values show set A alone, not the blended value that getParam uses. They are rounded
			// to one decimal by scaling by 10.
			textbox.text += names [i] + ":   " + spacer + Mathf.Round (builder.circle.parametersA [i].getValue () * 10) / 10 + "\n";
			textbox.text += "  Center:           " + Mathf.Round (builder.circle.parametersA [i].center * 10) / 10 + "\n";
			textbox.text += "  Amplitude:        " + Mathf.Round (builder.circle.parametersA [i].amplitude * 10) / 10 + "\n";
			textbox.text += "  Period:           " + Mathf.Round (builder.circle.parametersA [i].period * 10) / 10 + "\n";
			textbox.text += "  Delta:            " + Mathf.Round (builder.circle.parametersA [i].amplitude * 4f / builder.circle.parametersA [i].period * 10) / 10 + "\n";
			textbox.text += "\n";
		}
		// Mathf.Lerp clamps its factor, so the bracketed figure reads 0 throughout the hold (for
		// example at lerpFactor -0.4) and never passes 1.
		textbox.text += "LerpFactor: " + Mathf.Round (builder.circle.lerpFactor * 100f) / 100f + " (" + Mathf.Round (Mathf.Lerp (0, 1, builder.circle.lerpFactor) * 100f) / 100f + ")";
	}
}
