/*
 * Moves the attached object each frame from gamepad input: the sticks translate it along its own
 * axes and turn it about Y, while globalSpeed keeps drifting it in world space and the shoulder
 * axis changes that drift's Z component.
 */
using UnityEngine;

public class CameraMover : MonoBehaviour {

	public Vector3 globalSpeed;
	public float leftSensX = 1f;
	public float leftSensY = 1f;
	public float rightSensX = 50f;
	public float rightSensY = 1f;

	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void Update () {
		float speedMul = 1f;

		// One trigger triples stick movement and drift change, both triggers give six times;
		// turning is not scaled.
		if (Input.GetButton ("Right Trigger")) {
			if (Input.GetButton("Left Trigger")) {
				speedMul = 6f;
			}
			else {
				speedMul = 3f;
			}
		}
		else if (Input.GetButton ("Left Trigger")) {
			speedMul = 3f;
		}
		else {
			speedMul = 1f;
		}

		transform.Translate(
			Input.GetAxis("Left Stick X") * leftSensX * Time.deltaTime * speedMul,
			Input.GetAxis("Right Stick Y") * rightSensY * Time.deltaTime * speedMul,
			Input.GetAxis("Left Stick Y") * leftSensY * Time.deltaTime * speedMul, 
			Space.Self
		);

		transform.Rotate(0,Input.GetAxis ("Right Stick X") * rightSensX * Time.deltaTime,0);

		transform.Translate(
			globalSpeed * Time.deltaTime, 
			Space.World
		);

		globalSpeed += new Vector3 (
			0, 
			0, 
			-Input.GetAxis("Shoulder Axis") * Time.deltaTime * speedMul);
	}
}
