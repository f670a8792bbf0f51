using UnityEngine;

public class PlatformerInputController : MonoBehaviour {
    private PlatformerMovementController moveCtrl;
    private Camera mainCamera;

    void Start() {
        this.moveCtrl = gameObject.GetComponent<PlatformerMovementController>();
    }

    void Update() {
        // Horizontal input is always zero, so this component never steers the player sideways.
        this.moveCtrl.MoveInput = new Vector2(0f, 0f);

        // JumpTriggered is only set here, never cleared; the movement controller must consume it.
        if (Input.GetKeyDown(KeyCode.J) || Input.GetKeyDown(KeyCode.W)) {
            this.moveCtrl.JumpTriggered = true;
        }
        this.moveCtrl.JumpHeld = Input.GetKey(KeyCode.J) || Input.GetKey(KeyCode.W);
    }
}
