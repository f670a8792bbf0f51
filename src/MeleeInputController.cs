/*
 * Turns key presses into melee requests: pressing K or E on a frame asks the MeleeController for
 * an unnamed swing, so it uses its default choice.
 */
using UnityEngine;

public class MeleeInputController : MonoBehaviour {
    private MeleeController meleeCtrl;
    private PlatformerMovementController moveCtrl;

    void Start() {
        this.meleeCtrl = gameObject.GetComponent<MeleeController>();
        this.moveCtrl = gameObject.GetComponent<PlatformerMovementController>();
    }

    void Update() {
        // listen for player attack
        if (Input.GetKeyDown(KeyCode.K)) {
            this.meleeCtrl.Swing();
        } else if (Input.GetKeyDown(KeyCode.E)) {
            this.meleeCtrl.Swing();
        }
    }
}
