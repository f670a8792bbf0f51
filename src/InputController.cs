/*
 * Each frame, reads mouse and keyboard and passes the aim point, a movement direction and trigger
 * presses to the PlayerMovementController on the same game object, which Start fetches along with
 * the camera on the object named "Main Camera".
 */
using UnityEngine;

public class InputController : MonoBehaviour {

	PlayerMovementController moveCtrl;
	Camera mainCamera;

	// Use this for initialization
	void Start () {
	
		moveCtrl = 
			this.gameObject.GetComponent<PlayerMovementController>();

		// Get main camera
		GameObject mm = GameObject.Find("Main Camera");
		if (mm == null) {
			Debug.LogError("Input Contoller could not find " +
								"'Main Camera' game object.  Required for " +
								"getting mouse input.  Fix it.");
		}
		mainCamera = mm.GetComponent<Camera>();
	}
	
	// Update is called once per frame
	void Update () {

		// The world point from the camera is narrowed to a Vector2, dropping its z value.
		Vector2 aimPoint = 
			mainCamera.ScreenToWorldPoint(Input.mousePosition);

		moveCtrl.AimPoint = aimPoint;

		float horiz = 0.0f;
		float vert = 0.0f;

		// Up wins over down and right over left, so each axis is -1, 0 or 1; diagonals give (±1,
		// ±1), not normalized.
		if (Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.UpArrow)) {
			vert = 1.0f;
		} else if ( 
				Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.DownArrow) ) {
			vert = -1.0f;
		}

		if (Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow)) {
			horiz = 1.0f;
		} else if (Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow)) {
			horiz = -1.0f;
		}


		moveCtrl.MoveInput = new Vector2(horiz, vert);

		// Triggers react only on the frame a button goes down, and left takes priority over right.
		if (Input.GetMouseButtonDown(0)) {
			moveCtrl.PullTrigger();
		} else if (Input.GetMouseButtonDown(1)) {
			moveCtrl.PullSecondaryTrigger();
		}

	}
}
