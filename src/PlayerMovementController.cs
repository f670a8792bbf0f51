using UnityEngine;

/// <summary>
/// Hands the input that InputController sets to the movement and gun controllers each physics step.
/// </summary>
public class PlayerMovementController : MonoBehaviour {

	public Vector2 MoveInput { get; set; }
	public Vector2 AimPoint { get; set; }

	BasicMoveController move;
	GunSubController gunsub;
	PlayerStatus pstat;

	// Use this for initialization
	void Start () {
		move = gameObject.GetComponent<BasicMoveController>();
		gunsub = gameObject.GetComponent<GunSubController>();
		pstat = gameObject.GetComponent<PlayerStatus>();
	}

	void FixedUpdate () {
		move.WalkSpeed = pstat.WalkingSpeed;
		// MoveInput is a direction, so the target is that far from where the player stands.
		move.TargetPoint = (Vector2)transform.position + MoveInput;
		gunsub.AimPoint = AimPoint;
	}

	public void PullTrigger() {
		gunsub.PullTrigger();
	}

	public void PullSecondaryTrigger() {
		gunsub.PullSecondaryTrigger();
	}
}
