/*
 * Moves and zooms the main camera in one of three modes, picked each frame by cameraMode and
 * cycled with V. Mode 0 uses mouse drag and scroll. Mode 1 fits the bounding box of the vertices
 * stored in LineCircle's MeshBuilder. Mode 2 follows LineCircle's transform and sizes the view
 * from two of its oscillators. All modes ease toward their targets with the same zoomSpeed, and
 * all share targetZoom.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class CameraControls : MonoBehaviour {

	public LineCircle lineCircle;

	public float moveSpeed = 3;
	/// <summary>
	/// Orthographic size (half the view height) that the camera eases toward; each mode rewrites
	/// it.
	/// </summary>
	private float targetZoom;

	public float minOrthoSize = 0.01f;
	public float maxOrthoSize = 50;

	/// <summary>
	/// The value (-1,-1,-1) marks that no drag is in progress; it is set on mouse down and reset on
	/// mouse up.
	/// </summary>
	Vector3 startPos = new Vector3(-1, -1, -1);
	Vector3 startPosition = Vector3.zero;

	/// <summary>
	/// 0 is mouse control, 1 fits the mesh bounds (the default), 2 follows the circle; V steps 1,
	/// 2, 0, 1.
	/// </summary>
	public int cameraMode = 1;

	float radiusFactor = 2.5f;
	/// <summary>
	/// Scales the fitted half-size, so the shape fills about 1/1.2 of the view and leaves a border.
	/// </summary>
	float fixedMargin = 1.2f;

	/// <summary>
	/// Scroll multiplier kept across frames in mode 2, because that mode recomputes targetZoom from
	/// scratch each frame.
	/// </summary>
	float zoomMult = 1;

	float zoomSpeed = 0.2f; //adjust this for faster/slower movement (between 0 and 1)

	// Use this for initialization
	void Start () {
		// Starts the target at the current size so the first Lerp does not jump.
		targetZoom = Camera.main.orthographicSize;
	}
	
	// Update is called once per frame
	void Update () {

		if(Input.GetKeyDown(KeyCode.V)) {
			cameraMode++;
			cameraMode %= 3;
		}

		switch(cameraMode) {
		case 0:
			doMouseControl();
			break;
		case 1:
			doFixedDynamic();
			break;
		case 2:
			doMobileDynamic();
			break;
		}


	
	}

	void doMouseControl() {
		if (Input.GetAxis("Mouse ScrollWheel") != 0) {
			// Scrolling up multiplies the size by 0.8 and scrolling down by 1.25; since 0.8 × 1.25
			// = 1, one notch each way returns to the same size.
			targetZoom *= Input.GetAxis("Mouse ScrollWheel") > 0 ? 0.8f : 1.25f;
		}

		targetZoom = Mathf.Clamp(targetZoom, minOrthoSize, maxOrthoSize);

		// Moves 20% of the remaining gap each frame: from size 5 toward 10 it goes 6, then 6.8,
		// and so on.
		Camera.main.orthographicSize = Mathf.Lerp(Camera.main.orthographicSize, targetZoom, zoomSpeed);
		

		if(Input.GetMouseButtonDown(0)) {
			startPos = Input.mousePosition;
			startPosition = transform.position;
		}
		
		if(Input.GetMouseButton(0) && startPos.x != -1) {
			
			Vector3 cur = Input.mousePosition;
			// startPos - cur moves the camera against the mouse, so the scene follows the cursor.
			Vector3 delta = startPos - cur;
			
			// Divides the pixel delta by the screen size, then scales it by moveSpeed and the
			// ortho size so drag speed matches the zoom: 100 px on a 1000 px screen at size 5
			// gives 0.1 × 3 × 5 = 1.5 units.
			delta.x /= Screen.width;
			delta.y /= Screen.height;

			delta *= moveSpeed;
			
			transform.position = new Vector3(startPosition.x + delta.x*Camera.main.orthographicSize,
			                                 startPosition.y + delta.y*Camera.main.orthographicSize, -10);
		}
		
		if(Input.GetMouseButtonUp(0)) {
			startPos = new Vector3(-1, -1, -1);
		}


	
	}

	void doMobileDynamic() {
		
		// Index 4 is LineCircle's radius oscillator and 7 is its line length. Width and height
		// come out equal, so targetRatio is 1.
		float width = lineCircle.oscillators[4].Value * (2 + lineCircle.oscillators[7].Value);
		float height = lineCircle.oscillators[4].Value * (2 + lineCircle.oscillators[7].Value);
		
		width = Mathf.Clamp(width, 0.01f, 1000);
		height = Mathf.Clamp(height, 0.01f, 1000);

		float screenRatio = (float) Screen.width / Screen.height;
		float targetRatio = width / height;

		bool widthMode = (targetRatio > screenRatio);

		float midX = lineCircle.transform.position.x;
		float midY = lineCircle.transform.position.y;

		midX = Mathf.Clamp(midX, -1000, 1000);
		midY = Mathf.Clamp(midY, -1000, 1000);
		
		Camera.main.transform.position = Vector3.Lerp(Camera.main.transform.position, new Vector3(midX, midY, -10), zoomSpeed);


		// Size is half the width divided by the aspect ratio when the shape is wider than the
		// screen, and half the height otherwise. Example: width 4, height 2, aspect 1.78 gives
		// ratio 2 > 1.78, so the size is 4/2/1.78 × 1.2 ≈ 1.35.
		targetZoom = (widthMode ? width / 2 / screenRatio : height / 2) * fixedMargin;



		if (Input.GetAxis("Mouse ScrollWheel") != 0) {
			zoomMult *= Input.GetAxis("Mouse ScrollWheel") > 0 ? 0.8f : 1.25f;
		}

		targetZoom *= zoomMult;
		// Eases first and clamps afterward, so the applied size always stays within min and max.
		float zoomdiff = Mathf.Lerp(Camera.main.orthographicSize, targetZoom, zoomSpeed);
		zoomdiff = Mathf.Clamp(zoomdiff, minOrthoSize, maxOrthoSize);
		Camera.main.orthographicSize = zoomdiff;
	}

	void doFixedDynamic() {

		// Uses the min and max corners of the vertices held by meshBuilder, so the camera frames
		// the whole trail.
		float width = Mathf.Abs(lineCircle.meshBuilder.max.x - lineCircle.meshBuilder.min.x);
		float height = Mathf.Abs(lineCircle.meshBuilder.max.y - lineCircle.meshBuilder.min.y);

		width = Mathf.Clamp(width, 0.01f, 1000);
		height = Mathf.Clamp(height, 0.01f, 1000);
		float screenRatio = (float) Screen.width / Screen.height;
		float targetRatio = width / height;
		
		bool widthMode = (targetRatio > screenRatio);
		
		// Center of the bounding box.
		float midX = lineCircle.meshBuilder.min.x + width / 2;
		float midY = lineCircle.meshBuilder.min.y + height / 2;
		
		midX = Mathf.Clamp(midX, -1000, 1000);
		midY = Mathf.Clamp(midY, -1000, 1000);
		
		Camera.main.transform.position = Vector3.Lerp(Camera.main.transform.position, new Vector3(midX, midY, -10), zoomSpeed);



		targetZoom = ((widthMode ? width / 2 / screenRatio : height / 2)) * fixedMargin;

		float zoomdiff = Mathf.Lerp(Camera.main.orthographicSize, targetZoom, zoomSpeed);
		zoomdiff = Mathf.Clamp(zoomdiff, minOrthoSize, maxOrthoSize);
		Camera.main.orthographicSize = zoomdiff;
	}

	/// <summary>
	/// Coroutine that eases position to the origin and size to 5 over 0.2 s. t advances by
	/// deltaTime/0.2, and the local startPos hides the field of the same name.
	/// </summary>
	IEnumerator ResetCamera() {
		Vector3 startPos = transform.position;
		float startSize = Camera.main.orthographicSize;

		
		for(float t = 0f; t < 1f; t += Time.deltaTime / 0.2f) {
			transform.position = Vector3.Lerp(startPos, new Vector3(0, 0, -10), t);
			Camera.main.orthographicSize = Mathf.Lerp(startSize, 5, t);
			
			yield return null;
		}
	}
}
