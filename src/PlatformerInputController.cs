/*
 * Reads the keyboard each frame and writes movement input into the PlatformerMovementController. D
 * or right arrow and A or left arrow set the horizontal direction, and J or W jump.
 */
using UnityEngine;

public class PlatformerInputController : MonoBehaviour {
    private PlatformerMovementController moveCtrl;
    private Camera mainCamera;

    void Start() {
        this.moveCtrl = gameObject.GetComponent<PlatformerMovementController>();
    }

    void Update() {
        // Right beats left when both are held, so horizontal input is -1, 0 or 1.
        float horiz = 0f;
        if (Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow)) {
            horiz = 1f;
        } else if (Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow)) {
            horiz = -1f;
        }
        this.moveCtrl.MoveInput = new Vector2(horiz, 0f);

        // This class only ever sets JumpTriggered to true and leaves clearing it to other code.
        if (Input.GetKeyDown(KeyCode.J) || Input.GetKeyDown(KeyCode.W)) {
            this.moveCtrl.JumpTriggered = true;
        }
        // JumpHeld follows the keys every frame, so releasing both clears it.
        this.moveCtrl.JumpHeld = Input.GetKey(KeyCode.J) || Input.GetKey(KeyCode.W);
    }
}
