/*
 * Draws a ring of colored lines whose position, rotation, size and hues come from ten oscillators.
 * Each fixed step moves the transform, rebuilds the lines, and appends their world-space endpoints
 * and colors to a MeshBuilder that draws every frame, which leaves trails. A timer counts toward
 * shuffleTime. When it passes shuffleTime or the builder raises vertexWarning, FadeOut covers the
 * screen, re-randomizes the oscillators, the line count and the timing with a fresh builder, and
 * uncovers the screen. Keys toggle blur, glow, lines, fill, opacity, hold and skip.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class LineCircle : MonoBehaviour {

	/// <summary>
	/// Indices into oscillators; CameraControls reads index 4 and index 7 directly.
	/// </summary>
	const int posR = 0; //oscillates r
	const int posT = 1; //oscillates theta
	const int posX = 2;
	const int posY = 3;
	const int radius = 4; //oscillates size
	const int circleRot = 5; //oscillates overall rotation
	const int lineRot = 6; //oscillates line rotation
	const int lineLength = 7; //oscillates length of lines inside circle
	const int colorRange = 8; //oscillates color range
	const int colorOffset = 9; //oscillates overall color offset

	Line[] lines;

	public int noLines = 12;
	public float lineLifetime = 1;
	/// <summary>
	/// Seconds for each half of the fade, out and then back in.
	/// </summary>
	float fadeTime = 1;

	public float baseOpac = 0.05f; 
	public float lineOpac = 0.05f;
	/// <summary>
	/// Seconds spent in the current pattern; setting it to Infinity forces a shuffle on the next
	/// fixed step.
	/// </summary>
	float shuffleCounter = 0;
	/// <summary>
	/// While true the timer stops, so the pattern stays until Shift+C or a vertex warning.
	/// </summary>
	bool hold = false;

	public bool polar = true;
	public float shuffleTime = 8f;
	/// <summary>
	/// shuffleChance is the chance that each parameter group is re-rolled at a shuffle (1 means
	/// every group). defaultChance is the chance that a re-rolled group gets zero amplitude and so
	/// stays constant.
	/// </summary>
	public float shuffleChance = 1f;
	public float defaultChance = 0.3f;
	/// <summary>
	/// Exclusive upper bound for the integer Random.Range, so the line count runs from 3 to 11.
	/// </summary>
	public int maxNoLines = 12;

	public float minShuffleTime = 5f;
	public float maxShuffleTime = 12f;

	//Calculable in Unity with screen size
	float screenWidth;
	float screenHeight;
	
	/// <summary>
	/// Average of the visible width and height, set in Start; the position and scale ranges are
	/// multiplied by it.
	/// </summary>
	public float screenSize;
	
	//Range of pos. amplitude (recommended ~ 0 - 1*screenSize or so)
	public float minPosAmp = 0;
	public float maxPosAmp = 0.6f;
	//Range of pos. centers (recommended ~ -0.5*screenSize to 0.5*screenSize
	public float minPosBounds = -0.5f;
	public float maxPosBounds = 0.5f;
	//Range of amplitude frequency
	public float minFrequency = 0;
	public float maxFrequency = 0.5f;
	
	//Range of scale center (recommended ~ 0.2 - 0.8) Even smaller lines, very moving LineCircle
	public float minScaleBounds = 0.1f;
	public float maxScaleBounds = 0.4f; 
	//Range of scale amplitude (relevant to center) - set to 0 for scale/color lock
	public float maxScaleAmp = 0.3f;
	public float minScaleAmp = 0;

	//Oscillator controls (updated each frame)
	public Oscillator[] oscillators;

	//number of vertices relevant to number of lines;
	public MeshBuilder meshBuilder;

	/// <summary>
	/// Effects cached from the main camera.
	/// </summary>
	MotionBlur blur;
	Bloom bloom;

	/// <summary>
	/// If the cached effect throws NullReferenceException, this property and the ones below look up
	/// the component on Camera.main again and retry once.
	/// </summary>
	public bool blurEnabled {
		get {
			try {
				return blur.enabled;
			}
			catch(NullReferenceException n) {
				blur = Camera.main.gameObject.GetComponent<MotionBlur>();
				return blur.enabled;
			}
		}
		set {
			try {
				blur.enabled = value;
			}
			catch(NullReferenceException n) {
				blur = Camera.main.gameObject.GetComponent<MotionBlur>();
				blur.enabled = value;
			}

		}
	}

	public float blurAmount {
		get {
			try {
				return blur.blurAmount;
			}
			catch(NullReferenceException n) {
				blur = Camera.main.gameObject.GetComponent<MotionBlur>();
				return blur.blurAmount;
			}
		}
		set {
			try {
				blur.blurAmount = value;
			}
			catch(NullReferenceException n) {
				blur = Camera.main.gameObject.GetComponent<MotionBlur>();
				blur.blurAmount = value;
			}
		}
	}

	public bool bloomEnabled {
		get {
			try {
				return bloom.enabled;
			}
			catch(NullReferenceException n) {
				bloom = Camera.main.gameObject.GetComponent<Bloom>();
				return bloom.enabled;
			}
		}
		set {
			try {
				bloom.enabled = value;
			}
			catch(NullReferenceException n) {
				bloom = Camera.main.gameObject.GetComponent<Bloom>();
				bloom.enabled = value;
			}
		}
	}

	public float bloomThreshold {
		get {
			try {
				return bloom.bloomThreshold;
			}
			catch(NullReferenceException n) {
				bloom = Camera.main.gameObject.GetComponent<Bloom>();
				return bloom.bloomThreshold;
			}
		}
		set {
			try {
				bloom.bloomThreshold = value;
			}
			catch(NullReferenceException n) {
				bloom = Camera.main.gameObject.GetComponent<Bloom>();
				bloom.bloomThreshold = value;
			}
		}
	}

	public float bloomIntensity {
		get {
			try {
				return bloom.bloomIntensity;
			}
			catch(NullReferenceException n) {
				bloom = Camera.main.gameObject.GetComponent<Bloom>();
				return bloom.bloomIntensity;
			}
		}
		set {
			try {
				bloom.bloomIntensity = value;
			}
			catch(NullReferenceException n) {
				bloom = Camera.main.gameObject.GetComponent<Bloom>();
				bloom.bloomIntensity = value;
			}
		}
	}

	// Use this for initialization
	void Start () {
		// Asks for 60 fps; trails are added at the fixed-step rate, not the frame rate.
		Application.targetFrameRate = 60;

		blur = Camera.main.gameObject.GetComponent<MotionBlur>();
		bloom = Camera.main.gameObject.GetComponent<Bloom>();

		//Default parameters for blur and bloom
		blurAmount = 1;
		blurEnabled = false;

		bloomIntensity = 1.5f;
		bloomThreshold = 0.2f;
		bloomEnabled = true;

		//Orthographic camera dependent stuff
		screenHeight = Camera.main.orthographicSize * 2;
		screenWidth = screenHeight * ((float) Screen.width / Screen.height);
		// Example: ortho size 5 at 16:9 gives a height of 10, a width of 17.78 and a screenSize of
		// about 13.89.
		screenSize = (screenHeight + screenWidth)*0.5f;

		//default oscillators
		oscillators = new Oscillator[] 
			{
			new Oscillator(CircularFunction.Sine, 0, 5, 2, 0, true), 
			new Oscillator(CircularFunction.Sine, 0, Mathf.PI*2, 2, 0, true), 
			new Oscillator(CircularFunction.Sine, -5, 5, 2, 0, true), 
			new Oscillator(CircularFunction.Sine, -5, 5, 2, 0, true), 
			new Oscillator(CircularFunction.Sine, 0.2f, 2, 2, 0, true), 
			new Oscillator(CircularFunction.Sawtooth, 0, Mathf.PI*2, 2, 0, true), 
			new Oscillator(CircularFunction.Sawtooth, 0, 0, 2, 0, true), 
			new Oscillator(CircularFunction.Sine, 1, 1, 2, 0, true), 
			new Oscillator(CircularFunction.Sine, 0, 1, 2, 0, true), 
			new Oscillator(CircularFunction.Sawtooth, 0, 1, 2, 0, true)
			};

		// Capacity is two vertices per line for each fixed step within lineLifetime × shuffleTime
		// seconds: 12 lines, lifetime 1, 8 s and a 0.02 step give 12 × 2 × 400 = 9600. Clamp01
		// caps the lifetime at 1.
		meshBuilder = new MeshBuilder(noLines*2*(int) (Mathf.Clamp01(lineLifetime)*shuffleTime / Time.fixedDeltaTime), CreateMat(baseOpac), CreateMat(lineOpac));
		CreateNewLineCircle();
		// Fills lines so the data exists before the first FixedUpdate.
		BuildCircle();
	}
	
	void UpdateCircle() {

		Vector3 pos = Vector3.zero;

		if(polar) {
			// Polar mode turns r and theta into x and y; a negative r puts the point on the
			// opposite side.
			pos = new Vector3(oscillators[posR].Value * Mathf.Cos(oscillators[posT].Value), oscillators[posR].Value * Mathf.Sin(oscillators[posT].Value), 0);
		}
		else {
			pos = new Vector3(oscillators[posX].Value, oscillators[posY].Value, 0);
		}

		transform.position = pos;
		// The oscillator works in radians; Euler needs degrees around z.
		transform.rotation = Quaternion.Euler(0, 0, oscillators[circleRot].Value * Mathf.Rad2Deg);
		// Uniform scale, so the lines built on the unit circle grow with the radius oscillator.
		transform.localScale = Vector3.one * oscillators[radius].Value;

	}

	void BuildCircle() {
		lines = new Line[noLines];
		for(int i = 0; i < lines.Length; i++) {
			// Line i sits at i/n of a full turn; with n = 4 the angles are 0°, 90°, 180° and 270°.
			float f = (float) i / lines.Length;
			float a = f * 2 * Mathf.PI;

			float colorFactor = oscillators[colorOffset].Value + oscillators[colorRange].Value*f;
			// Wraps the hue into [0,1): offset 0.7, range 0.5 and f 0.75 give 1.075, which becomes
			// 0.075.
			colorFactor %= 1;

			Vector3 pos = new Vector3(Mathf.Cos(a), Mathf.Sin(a), 0);
			// Each line gets its unit-circle point, the length oscillator, a fully saturated hue,
			// and its angle plus the lineRot offset.
			lines[i] = new Line(pos, oscillators[lineLength].Value, HSBColor.ToColor(new HSBColor(colorFactor, 1, 1)), a + oscillators[lineRot].Value);
		}

	}
	
	// Update is called once per frame
	void Update () {

		// C alone holds the current pattern; Shift+C skips to the next one and releases the hold.
		if (Input.GetKeyDown (KeyCode.C)) {
			if(Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift)) {
				shuffleCounter = Mathf.Infinity;
				hold = false;
			}
			else {
				hold = true;
			}
		}

		if(Input.GetKeyDown(KeyCode.F12)) {
			// The file name is built from the current date and time.
			Application.CaptureScreenshot("../Screenshots/LineCircles_" + DateTime.Now.Year + "-" + DateTime.Now.Month + "-" + DateTime.Now.Day + "_" + 
				DateTime.Now.ToString("HHmmss") + ".png");


		}

		if(Input.GetKeyDown(KeyCode.B)) {
			blurEnabled = !blurEnabled;
		}

		if(Input.GetKeyDown(KeyCode.G)) {
			bloomEnabled = !bloomEnabled;
		}
		if(Input.GetKeyDown(KeyCode.L)) {
			GlobalTwoD.drawLines = !GlobalTwoD.drawLines;
		}
		if(Input.GetKeyDown(KeyCode.F)) {
			GlobalTwoD.drawBase = !GlobalTwoD.drawBase;
		}
		if(Input.GetKeyDown(KeyCode.UpArrow)) {
			// Only the fill material changes, in reciprocal steps of 1.25; the line material keeps
			// its opacity.
			meshBuilder.baseMaterial.SetFloat("_Factor", meshBuilder.baseMaterial.GetFloat("_Factor")*1.25f);
		}
		if(Input.GetKeyDown(KeyCode.DownArrow)) {
			meshBuilder.baseMaterial.SetFloat("_Factor", meshBuilder.baseMaterial.GetFloat("_Factor")/1.25f);
		}

		if(Input.GetKeyDown(KeyCode.Escape)) {
			Application.Quit();
		}
		
		// Drawn every rendered frame, while vertices are added only in FixedUpdate.
		meshBuilder.DrawMesh();


	}

	/// <summary>
	/// The order matters: the transform updates first, so GetLinePositions' TransformPoint uses the
	/// new pose for the lines just rebuilt.
	/// </summary>
	void FixedUpdate() {
		UpdateCircle();
		BuildCircle();
		meshBuilder.AddVertices(GetLinePositions(), GetColors());
		UpdateShuffleCounter();
	}

	void UpdateShuffleCounter() {
		if(!hold) {
			shuffleCounter += Time.fixedDeltaTime;
		}

		// The timer resets and the hold clears here so that the next step does not trigger on time
		// again.
		if(shuffleCounter > shuffleTime || meshBuilder.vertexWarning) {
			shuffleCounter = 0;
			hold = false;
			StartCoroutine(FadeOut());
		}
	}


	IEnumerator FadeOut() {
		// Needs a scene object named "Fader" whose material has an _Alpha property.
		Material faderMat = GameObject.Find("Fader").GetComponent<Renderer>().material;
		float storedBlurAmount = blurAmount;
		// t runs from 0 to 1 over fadeTime seconds with cubic easing, and blur fades to zero.
		// Keeping the counter at 0 stops the timer from starting another shuffle while the fade
		// runs.
		for(float t = 0f; t < 1; t += Time.deltaTime / fadeTime) {
			faderMat.SetFloat("_Alpha", lerpCubic(t));
			if(blurEnabled) {
				blurAmount = Mathf.Lerp(storedBlurAmount, 0, lerpCubic(t));
			}
			shuffleCounter = 0;
			yield return null;
		}

		blurAmount = 0;
		// The screen is fully covered here, so the pattern and mesh are swapped out of view.
		faderMat.SetFloat("_Alpha", 1);
		CreateNewLineCircle();

		// Mirrors the first loop: the cover fades out and blur returns to its stored amount.
		for(float t = 0f; t < 1; t += Time.deltaTime / fadeTime) {
			faderMat.SetFloat("_Alpha", 1-lerpCubic(t));
			if(blurEnabled) {
				blurAmount = Mathf.Lerp(0, storedBlurAmount, lerpCubic(t));
			}
			shuffleCounter = 0;
			yield return null;
		}

		faderMat.SetFloat("_Alpha", 0);
		// Restores the exact values that easing may have overshot or fallen short of.
		blurAmount = storedBlurAmount;


	}

	void CreateNewLineCircle() {

		// A coin flip picks polar or Cartesian mode; only that mode's oscillators are re-rolled,
		// and the others keep their old values.
		bool isPolar = UnityEngine.Random.Range(0f, 1f) < 0.5f;
		if(isPolar) {

			polar = true;

			if(UnityEngine.Random.Range(0f, 1f) < shuffleChance) {
				oscillators[posR].Center = UnityEngine.Random.Range(screenSize*minPosBounds, screenSize*maxPosBounds);

				if(UnityEngine.Random.Range(0f, 1f) < defaultChance) {
					oscillators[posR].Amplitude = 0;
				}
				else {
					oscillators[posR].Amplitude = UnityEngine.Random.Range(screenSize*minPosAmp, screenSize*maxPosAmp);
					oscillators[posR].Frequency = UnityEngine.Random.Range(minFrequency, maxFrequency);
				}

			}

			if(UnityEngine.Random.Range(0f, 1f) < shuffleChance) {
				oscillators[posT].Center = UnityEngine.Random.Range(0, Mathf.PI*2);
				// Half the time theta switches between Sine and Sawtooth.
				if(UnityEngine.Random.Range(0f, 1f) < 0.5f) {
					if(oscillators[posT].Function.Equals(CircularFunction.Sawtooth)) {
						oscillators[posT].Function = CircularFunction.Sine;
					}
					else {
						oscillators[posT].Function = CircularFunction.Sawtooth;
					}
				}
				if(UnityEngine.Random.Range(0f, 1f) < defaultChance) {
					oscillators[posT].Amplitude = 0;
				}
				else {
					// A sawtooth gets a full 2π amplitude so it sweeps a whole turn; a sine gets a
					// random sweep.
					oscillators[posT].Amplitude = oscillators[posT].Function.Equals(CircularFunction.Sawtooth) ? 
						2*Mathf.PI : UnityEngine.Random.Range(0, Mathf.PI*2);
					oscillators[posT].Frequency = UnityEngine.Random.Range(minFrequency, maxFrequency);
				}
			}

		}
		else {
			polar = false;

			if(UnityEngine.Random.Range(0f, 1f) < shuffleChance) {
				oscillators[posX].Center = UnityEngine.Random.Range(screenSize*minPosBounds, screenSize*maxPosBounds);
				
				if(UnityEngine.Random.Range(0f, 1f) < defaultChance) {
					oscillators[posX].Amplitude= 0;
				}
				else {
					oscillators[posX].Amplitude = UnityEngine.Random.Range(screenSize*minPosAmp, screenSize*maxPosAmp);
					oscillators[posX].Frequency = UnityEngine.Random.Range(minFrequency, maxFrequency);
				}
			}
			
			if(UnityEngine.Random.Range(0f, 1f) < shuffleChance) {
				oscillators[posY].Center = UnityEngine.Random.Range(screenSize*minPosBounds, screenSize*maxPosBounds);
				
				if(UnityEngine.Random.Range(0f, 1f) < defaultChance) {
					oscillators[posY].Amplitude = 0;
				}
				else {
					oscillators[posY].Amplitude = UnityEngine.Random.Range(screenSize*minPosAmp, screenSize*maxPosAmp);
					oscillators[posY].Frequency = UnityEngine.Random.Range(minFrequency, maxFrequency);
				}
			}

		}


		if(UnityEngine.Random.Range(0f, 1f) < shuffleChance) {
			// With screenSize 13.89 the center radius falls between 1.39 and 5.56.
			oscillators[radius].Center = UnityEngine.Random.Range(screenSize*minScaleBounds, screenSize*maxScaleBounds);
			
			if(UnityEngine.Random.Range(0f, 1f) < defaultChance) {
				oscillators[radius].Amplitude = 0;
			}
			else {
				oscillators[radius].Amplitude = UnityEngine.Random.Range(screenSize*minScaleAmp, screenSize*maxScaleAmp);
				oscillators[radius].Frequency = UnityEngine.Random.Range(minFrequency, maxFrequency);
			}
		}

		if(UnityEngine.Random.Range(0f, 1f) < shuffleChance) {
			oscillators[circleRot].Center = UnityEngine.Random.Range(0, Mathf.PI*2);
			if(UnityEngine.Random.Range(0f, 1f) < 0.5f) {
				if(oscillators[circleRot].Function.Equals(CircularFunction.Sawtooth)) {
					oscillators[circleRot].Function = CircularFunction.Sine;
				}
				else {
					oscillators[circleRot].Function = CircularFunction.Sawtooth;
				}
			}
			if(UnityEngine.Random.Range(0f, 1f) < defaultChance) {
				oscillators[circleRot].Amplitude = 0;
			}
			else {
				oscillators[circleRot].Amplitude = oscillators[circleRot].Function.Equals(CircularFunction.Sawtooth) ? 
					2*Mathf.PI : UnityEngine.Random.Range(0, Mathf.PI*2);
				oscillators[circleRot].Frequency = UnityEngine.Random.Range(minFrequency, maxFrequency);
			}
		}

		//Color doesn't give any volume that's variable
		if(UnityEngine.Random.Range(0f, 1f) < shuffleChance) {
			// Both color oscillators get zero amplitude, so hue range and offset stay constant
			// within a pattern.
			oscillators[colorRange].Center = UnityEngine.Random.Range(0f, 1f);
			oscillators[colorRange].Amplitude = 0;
		}

		if(UnityEngine.Random.Range(0f, 1f) < shuffleChance) {
			oscillators[colorOffset].Center = UnityEngine.Random.Range(0f, 1f);
			oscillators[colorOffset].Amplitude = 0;
		}


		if(UnityEngine.Random.Range(0f, 1f) < shuffleChance) {
			noLines = UnityEngine.Random.Range(3, maxNoLines);
		}

		if(UnityEngine.Random.Range(0f, 1f) < shuffleChance) {
			shuffleTime = UnityEngine.Random.Range(minShuffleTime, maxShuffleTime);
		}
		// The old builder is disposed, and the new capacity uses the re-rolled noLines and
		// shuffleTime.
		meshBuilder.Dispose();
		meshBuilder = new MeshBuilder(noLines*2*(int) (Mathf.Clamp01(lineLifetime)*shuffleTime / Time.fixedDeltaTime), CreateMat(baseOpac), CreateMat(lineOpac));
		shuffleCounter = 0;
	}

	void DrawDebug() {
		for(int i = 0; i < lines.Length; i++) {
			// Scene-view lines: a faint copy that lasts 5 s and a solid copy for the current
			// frame.
			Debug.DrawLine(lines[i].p1, lines[i].p2, new Color(lines[i].c.r, lines[i].c.g, lines[i].c.b, 0.1f), 5f);
			Debug.DrawLine(lines[i].p1, lines[i].p2, new Color(lines[i].c.r, lines[i].c.g, lines[i].c.b, 1));
		} 
	}

	Vector3[] GetLinePositions() {
		// Endpoint pairs go to indices 2i and 2i+1, matching colors[i] in GetColors.
		Vector3[] vertices = new Vector3[lines.Length*2];

		for(int i = 0; i < lines.Length; i++) {
			vertices[i*2] = transform.TransformPoint(lines[i].p1);
			vertices[i*2+1] = transform.TransformPoint(lines[i].p2);
		}

		return vertices;
	}

	Color[] GetColors() {
		Color[] colors = new Color[lines.Length];
		for(int i = 0; i < lines.Length; i++) {
			colors[i] = lines[i].c;
		}
		return colors;
	}

	Material CreateMat(float alpha) {
		Material mat = new Material(Shader.Find("Custom/LineCircle"));
		// _Factor is the opacity multiplier that the arrow keys scale and the help panel shows.
		mat.SetFloat("_Factor", alpha);
		return mat;
	}

	/// <summary>
	/// Cubic ease-in-out: 0.25 maps to 0.0625, 0.5 to 0.5 and 0.75 to 0.9375, with 0 and 1 fixed.
	/// </summary>
	float lerpCubic(float x) {
		//for stuff between 0-0.5 -> 4x^3
		if(x < 0.5f) {
			return 4*x*x*x;
		}
		//else 4(x-1)^3+1
		x--;
		return 4*x*x*x + 1;
	}
}
