using UnityEngine;

public class BasicMoveController : MonoBehaviour {
	
	public float WalkSpeed;

	[HideInInspector]
	public Vector2 TargetPoint;

	/// <summary>
	/// If this is set to true, object rotates around Z axis to match velocity.
	/// </summary>
	public bool RotateToMovement;

	/// <summary>
	/// If this is set to true, when we are close-ish to TargetPoint, the obj
	/// stops completely (to help maintain the same visible direction).
	/// </summary>
	public bool FullStopOnArrive;

	/// <summary>
	/// Inside this area of TargetPoint, is when we actually say ok to 
	/// FullStopOnArrive.  Note that if FullStopOnArrive flag is false, this
	/// doesn't matter.
	/// Required to prevent missed target and going past the player.
	/// </summary>
	public float StillDeadZone = 0.05f;


// Read Only instance data:  Will be overwritten if you set it here.
	public bool BackingUp { get; set; }

//end read only vars.

	// Use this for initialization
	void Start () {
		BackingUp = false;
	}
	
	// Update is called once per frame
	// Do this math in fixed time, because large frame rate fluctuations may
	// 	explode the physicsds.
	void FixedUpdate () {

		Debug.DrawLine(this.transform.position, TargetPoint);

		if (RotateToMovement) {
			// Faces the direction to TargetPoint, not the current velocity.
			RotateToFacing();
		}

		Vector2 dir = TargetPoint - (Vector2) transform.position;

		// Inside StillDeadZone no walking force is applied, so the monster doesn't overshoot and
		// jitter around the target.
		if (dir.magnitude > StillDeadZone) {
			// We want to goto TargetPoint.
			Vector2 desiredVelocity = (WalkSpeed * dir.normalized);
			// Force is picked to reach desiredVelocity in one physics step, F = m * dv / dt. For
			// example, mass 1, dv 3 and a 0.02 s step give 150.
			Vector2 changeInVel = 
				desiredVelocity - GetComponent<Rigidbody2D>().velocity;
			Vector2 force = (GetComponent<Rigidbody2D>().mass * 
								changeInVel / Time.fixedDeltaTime);
			GetComponent<Rigidbody2D>().AddForce(force);
		} else {
			if (FullStopOnArrive) {
				FullStop();
			}
		}

	}

	/// <summary>
	/// Sets velocity to zero, in the shortest interval possible.
	/// </summary>
	void FullStop() {
		Vector2 changeInVel = 
			-GetComponent<Rigidbody2D>().velocity;
		// Same formula with the whole velocity as dv, so motion is cancelled in one step.
		Vector2 force = (GetComponent<Rigidbody2D>().mass * 
							changeInVel / Time.fixedDeltaTime);
		GetComponent<Rigidbody2D>().AddForce(force);
	}

	/// <summary>
	/// Rotates Z axis to match the heading of velocity.
	/// Doesn't need smooth rotation, since we're movin itty bitty steps.
	/// </summary>
	/// 
	/// Unless we're 180 degree flipping.  Use BackingUp flag.
	void RotateToFacing() {
		Vector2 dir = (TargetPoint - (Vector2) transform.position);
		float horiz = dir.x;
		float vert = dir.y;
			// The angle is measured from +Y and negated, so the sprite's up points at the target.
			// A target straight to the right gives -90, rounded to whole degrees.
			float angle = 
				Mathf.RoundToInt(Mathf.Atan2(horiz, vert) * -180.0f / Mathf.PI);
		// While BackingUp, facing is frozen so reversing doesn't flip the sprite 180 degrees.
		if (!BackingUp) {
			transform.eulerAngles = new Vector3(0, 0, angle);
		}
	}
}
