/*
 * Drives an AI actor by choosing among authored moves on each physics step. FixedUpdate raycasts
 * each move's scan segment and picks, by weight, one of the moves whose scan hit something. It
 * writes that move's input into the shared PlatformerMovementController and MeleeController, then
 * skips further steps until the move's time has passed. When no scan hits, control goes back to
 * the Navigator component by enabling it.
 */
using UnityEngine;
using System.Collections.Generic;

public class AIController : MonoBehaviour {
    public LayerMask PlayerScanLayers = 0;
    public LayerMask WalkOnLayers = 0;
    public List<AIMove> Moves;
    public MonoBehaviour Navigator;

    MeleeController meleeCtrl;
    PlatformerMovementController moveCtrl;
    AIMove currMove;

    private float busyUntil;

    void Start() {
        this.meleeCtrl = gameObject.GetComponent<MeleeController>();
        this.moveCtrl = gameObject.GetComponent<PlatformerMovementController>();
    }

	void FixedUpdate () {
        // While a move is still playing, nothing is rescanned and the Navigator keeps whatever
        // enabled state it had.
        if (Time.fixedTime < busyUntil) {
            return;
        }

        List<AIMove> legalMoves = new List<AIMove>();
        foreach (AIMove m in Moves) {
            if (ScanHits(m)) {
                legalMoves.Add(m);
            }
        }
        if (legalMoves.Count == 0) {
            this.Navigator.enabled = true;
            return;
        }
        // Disabling the navigator stops it from overwriting MoveInput while the chosen move runs.
        this.Navigator.enabled = false;

        AIMove move = WeightedBag.RandomElementByWeight<AIMove>(legalMoves, c => c.weight);
        ExecuteMove(move);
        // busyUntil is in fixed game time; for example, a move with time 0.5 chosen at fixedTime
        // 10 blocks rescans until 10.5.
        this.busyUntil = Time.fixedTime + move.time;
    }

    public bool ScanHits(AIMove m) {
        Vector2 myLoc = transform.position;
        // Facing mirrors the scan segment's x, so ScanStart and ScanEnd are authored for facing right.
        Vector2 start = new Vector2(m.ScanStart.x * moveCtrl.Facing, m.ScanStart.y);
        Vector2 end = new Vector2(m.ScanEnd.x * moveCtrl.Facing, m.ScanEnd.y);
        Debug.DrawLine(myLoc + start, 
                       myLoc + end,
                       Color.red);
        // Distance comes from the unmirrored segment, which has the same length as the mirrored
        // one, so facing changes only the direction.
        RaycastHit2D hit = Physics2D.Raycast(myLoc + start,
                                             (end - start).normalized,
                                             (m.ScanEnd - m.ScanStart).magnitude,
                                             m.ScanLayers);
        return hit.transform != null;
    }

    void ExecuteMove(AIMove m) {
        // Move is a signed forward speed, so Move 1 with Facing -1 gives a MoveInput x of -1.
        moveCtrl.MoveInput = new Vector2(m.Move * moveCtrl.Facing, 0f);
        moveCtrl.JumpTriggered = m.Jump;
        moveCtrl.JumpHeld = m.Jump;

        // An empty Swing name means the move does no attack.
        if (m.Swing != string.Empty) {
            meleeCtrl.Swing(m.Swing);
        }
    }

 
}
