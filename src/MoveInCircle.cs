using UnityEngine;

public class MoveInCircle : MonoBehaviour {

	public float radius;
	public float time;
	public float wait;

	float speed;
	float rotSpeed;
	float counter = 0;

	// Use this for initialization
	void Start () {
		speed = 2 * Mathf.PI * radius;
		speed /= time; //time to go around circle once

		rotSpeed = 360 / time;
	}
	
	// Update is called once per frame
	void Update () {
		if(counter < wait) {
			counter += Time.deltaTime;
			return;
		}
		transform.Translate(0, 0, speed * Time.deltaTime, Space.Self);
		transform.Rotate(0, rotSpeed * Time.deltaTime, 0);
	}
}
