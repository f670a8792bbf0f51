using UnityEngine;

public class RotateFacingMovement : MonoBehaviour {


	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void FixedUpdate () {
		RotateToFacing();
	}



	void RotateToFacing() {
		Vector2 v2 = GetComponent<Rigidbody2D>().velocity;
		float horiz = v2.x;
		float vert = v2.y;
		// Measured from +Y so the sprite's up follows velocity. Zero velocity gives angle 0.
		float angle = 
			Mathf.RoundToInt(Mathf.Atan2(horiz, vert) * -180.0f / Mathf.PI);

		transform.eulerAngles = new Vector3(0, 0, angle);
	}
}
