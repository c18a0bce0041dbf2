/*
 * Holds two parallel sets of eight oscillating settings: a current set A and a target set B. Each
 * step it rebuilds a ring of lines from a blend of the two. A caller constructs it, calls update
 * once per step, then reads getLinePositions and getColors, whose arrays line up by line index.
 * update advances every setting's phase and moves the blend factor. When a blend finishes it
 * copies B into A and rerolls B, so values stay continuous across the swap.
 */
using UnityEngine;

public class LineCircleOld
{
	public int noLines; // the number of lines in the circle

	/// <summary>
	/// Both arrays are indexed by the constants below. getParam blends A toward B for the same
	/// index, and the on-screen readout shows A.
	/// </summary>
	public Parameter[] parametersA; // indexes
	public Parameter[] parametersB; // the choice of indexes
	// 0: centerR
	// 1: centerT
	// 2: circleR
	// 3: lineDist
	// 4: lineRot
	// 5: lineLength
	// 6: colorRange
	// 7: colorOffset

	const int centerR = 0;
	const int centerT = 1;
	const int circleR = 2;
	const int lineDist = 3;
	const int lineRot = 4;
	const int lineLength = 5;
	const int colorRange = 6;
	const int colorOffset = 7;

	Line[] lines; // the node system

	public bool TWOD;

	/// <summary>
	/// MeshBuilderOld passes x to the ribbon material and y to the edge-line material as _Factor.
	/// </summary>
	public Vector2 opacity = new Vector2 (0.05f, 0.1f);

	float PI = Mathf.PI;
	/// <summary>
	/// Runs from -waitPercentage up to 1. While it is below 0, getParam holds at A; from 0 to 1 it
	/// eases toward B. Setting it to 1 makes the next update swap at once.
	/// </summary>
	public float lerpFactor = -1f;
	float changeTime;
	float waitPercentage = 1f; //percentage of change time spent waiting (1 - 2x that spent lerping)
	Vector2 changeTimeBounds = new Vector2 (4f, 12f);

	public LineCircleOld (int n)
	{
		noLines = n;
		TWOD = false;
		lerpFactor = -waitPercentage;
		changeTime = Random.Range (changeTimeBounds.x, changeTimeBounds.y);

		buildParams ();
		buildCircle ();
	}

	public void update ()
	{
		// With waitPercentage 1 and changeTime 8 s, lerpFactor climbs from -1 to 1 over 16 s: 8 s
		// held at A, then 8 s blending.
		lerpFactor += Time.deltaTime / changeTime;

		// At this point the blend has reached B exactly, so copying B into A and restarting at the
		// hold keeps every value continuous.
		if (lerpFactor >= 1f) {
			lerpFactor = -waitPercentage;
			changeTime = Random.Range (changeTimeBounds.x, changeTimeBounds.y);
			shuffle ();
		}

		// Both sets keep running their own phases, so A and B go on oscillating while they are
		// blended.
		for (int i = 0; i < parametersA.Length; i++) {
			parametersA [i].update ();
			parametersB [i].update ();
		}

		buildCircle ();
	}

	public Vector3[] getLinePositions ()
	{
		// Two entries per line, start then end, so line i sits at i*2 and i*2+1. getColors keeps
		// one colour per line in the same order.
		Vector3[] verts = new Vector3[lines.Length * 2];

		for (int i = 0; i < lines.Length; i++) {
			verts [i * 2] = lines [i].p1;
			verts [i * 2 + 1] = lines [i].p2;
		}
		return verts;
	}

	public Color[] getColors ()
	{
		Color[] cols = new Color[lines.Length];

		for (int i = 0; i < lines.Length; i++) {
			cols [i] = lines [i].c;
		}
		return cols;
	}

	void buildCircle ()
	{
		lines = new Line[noLines];

		// The centre is placed in polar form from centerR and centerT; a negative centerR puts it
		// on the opposite side. With TWOD, z creeps forward with time, so successive steps are
		// stacked slightly apart in depth.
		Vector3 centerV = new Vector3 (getParam (centerR) * Mathf.Cos (getParam (centerT)), getParam (centerR) * Mathf.Sin (getParam (centerT)), (TWOD ? Time.time / 1000f : 0f)); //defines the centre of the whole system
		float circleRadiusV = getParam (circleR); //define the system's radius
		for (int i = 0; i < lines.Length; i++) { //for each line in the system
			float displacement = (float)i / lines.Length; //calculate that line's displacement along the system

			float lineRad = displacement * PI * 2f; //calculate the angle to each line, assuming evenly spaced lines
			lineRad += getParam (lineDist); //offset the angle depending on our parameter

			float colNo = displacement * getParam (colorRange); //calculate the colour of this line, assuming an even colour range
			colNo += getParam (colorOffset); //offset the colour
			colNo %= 1f; //loop the colour
			if (colNo < 0f)
				colNo++;

			// Each line starts on the ring and is lineLength times the ring radius long. It points
			// along its ring angle turned by lineRot, so lines turn with their position.
			lines [i] = new Line (centerV + new Vector3 (circleRadiusV * Mathf.Cos (lineRad), circleRadiusV * Mathf.Sin (lineRad), 0f), getParam (lineLength) * circleRadiusV, HSBColor.ToColor (new HSBColor (colNo, 1f, 1f, 1f)), lineRad + getParam (lineRot)); //calculate the location of this line
		}
	}

	/// <summary>
	/// Blends A and B with a cubic ease-in-out of lerpFactor: 0.25 gives 0.0625, 0.5 gives 0.5,
	/// 0.75 gives 0.9375. A negative lerpFactor holds at 0, which is pure A.
	/// </summary>
	float getParam (int param)
	{
		float lerpX;
		
		if (lerpFactor < 0f) {
			lerpX = 0f;
		} else if (lerpFactor < 0.5f) {
			lerpX = 4f * lerpFactor * lerpFactor * lerpFactor;
		} else {
			lerpX = 4f * (lerpFactor - 1f) * (lerpFactor - 1f) * (lerpFactor - 1f) + 1f;
		}
		
		return Mathf.Lerp (parametersA [param].getValue (), parametersB [param].getValue (), lerpX);
	}

	/// <summary>
	/// Copies phase t as well as shape, so A reproduces B's current value exactly. B's randomise
	/// may keep its old settings, in which case the next blend changes nothing. The log fires when
	/// the delta amplitude*4/period exceeds maxSpeed.
	/// </summary>
	public void shuffle ()
	{
		for (int i = 0; i < parametersB.Length; i++) {
			parametersA [i].center = parametersB [i].center;
			parametersA [i].amplitude = parametersB [i].amplitude;
			parametersA [i].period = parametersB [i].period;
			parametersA [i].t = parametersB [i].t;
			parametersB [i].randomise ();
			if (parametersB [i].amplitude * 4f / parametersB [i].period > parametersB [i].maxSpeed)
				Debug.LogError ("parameters[" + i + "] delta is " + (parametersB [i].amplitude * 4f / parametersB [i].period) + ", should be no higher than " + parametersB [i].maxSpeed);
		}
	}

	/// <summary>
	/// Bounds give the range a setting's wave stays inside, and the third argument is its maxSpeed;
	/// A and B are built identically. lineDist is marked continuous after construction, so
	/// randomise is called again to let the continuous settings apply.
	/// </summary>
	void buildParams ()
	{
		parametersA = new Parameter[8];
		parametersA [centerR] = new Parameter (ParameterMode.Sine, new Vector2 (-5f, 5f), 5f); //centerR - varies how far the center of the system is from the center of the screen
		parametersA [centerT] = new Parameter (ParameterMode.Sine, new Vector2 (-2f * PI, 2f * PI), PI); //centerT - varies the angle of the center of the system from the origin
		parametersA [circleR] = new Parameter (ParameterMode.Sine, new Vector2 (-3f, 3f), 3f); //circleR - the radius of the circle
		parametersA [lineDist] = new Parameter (ParameterMode.Saw, new Vector2 (0f, PI * 2f), PI); //lineDist - the rotation of the lines around circleR
		parametersA [lineRot] = new Parameter (ParameterMode.Off, new Vector2 (-5f, 5f), 5f); //lineRot - the rotation of the lines around their position on circleR
		parametersA [lineLength] = new Parameter (ParameterMode.Sine, new Vector2 (0.25f, 2.5f), 2f); //lineLength - the length of each line
		parametersA [colorRange] = new Parameter (ParameterMode.Sine, new Vector2 (0f, 0.5f), 0.5f); //colorRange - the colour range of the system
		parametersA [colorOffset] = new Parameter (ParameterMode.Sine, new Vector2 (0f, 0.5f), 0.5f); //colorOffset - the colour 'phase' of the system
		parametersA [lineDist].continuous = true;
		parametersA [lineDist].randomise ();

		parametersB = new Parameter[8];
		parametersB [centerR] = new Parameter (ParameterMode.Sine, new Vector2 (-5f, 5f), 5f);
		parametersB [centerT] = new Parameter (ParameterMode.Sine, new Vector2 (-2f * PI, 2f * PI), PI);
		parametersB [circleR] = new Parameter (ParameterMode.Sine, new Vector2 (-3f, 3f), 3f);
		parametersB [lineDist] = new Parameter (ParameterMode.Saw, new Vector2 (0f, PI * 2f), PI);
		parametersB [lineRot] = new Parameter (ParameterMode.Off, new Vector2 (-5f, 5f), 5f);
		parametersB [lineLength] = new Parameter (ParameterMode.Sine, new Vector2 (0.25f, 2.5f), 2f);
		parametersB [colorRange] = new Parameter (ParameterMode.Sine, new Vector2 (0f, 0.5f), 0.5f); 
		parametersB [colorOffset] = new Parameter (ParameterMode.Sine, new Vector2 (0f, 0.5f), 0.5f); 
		parametersB [lineDist].continuous = true;
		parametersB [lineDist].randomise ();
	}
}
