/*
 * Patrols an actor back and forth along a platform. On each physics step it first checks whether
 * the MeleeController reports a swing in progress; if not, it probes ahead for a wall and for
 * missing ground. Either finding flips currDir; otherwise currDir is written into the shared
 * PlatformerMovementController's MoveInput. DEBUG, ATWALL and ATEDGE only record the latest
 * decision and probe hits.
 */
using UnityEngine;

public class AINavigator : MonoBehaviour {

    public LayerMask WalkOnLayers = 0;
    public LayerMask WallCheckLayers = 0;
    public string DEBUG;
    public string ATWALL;
    public string ATEDGE;

    private int currDir;

    MeleeController meleeCtrl;
    PlatformerMovementController moveCtrl;

    void Start() {
        this.currDir = 1;
        this.meleeCtrl = gameObject.GetComponent<MeleeController>();
        this.moveCtrl = gameObject.GetComponent<PlatformerMovementController>();
    }

	void FixedUpdate () {
        if (meleeCtrl.IsSwinging()) {
            this.DEBUG = "Nav No, Swinging";
            return;
        }

	    if (AtWall() || AtEdge()) {
            this.DEBUG = "!!!NAV REVERSING!!!";
            // On a reversing step MoveInput is left unchanged, and the new direction is written on
            // a later step once both probes are clear.
            this.currDir *= -1;
        } else {
            this.DEBUG = "Nav Walking...";
            moveCtrl.MoveInput = new Vector2(currDir, 0f);
        }
	}

    private bool AtWall() {
        // The wall probe starts 1.2 units ahead and reaches 1.5 further, so it covers 1.2 to 2.7
        // units in front.
        Vector2 myLoc = (Vector2)transform.position + new Vector2(1.2f, 0f) * currDir;
        RaycastHit2D hit = Physics2D.Raycast(myLoc, new Vector2(currDir, 0f), 1.5f, WallCheckLayers);
        Debug.DrawLine(myLoc, myLoc + new Vector2(currDir, 0f) * 1.5f, Color.blue);
        ATWALL = hit.transform == null ? "null" : "" + hit.transform.name;
        return hit.transform != null;
    }

    private bool AtEdge() {
        // The edge probe looks 2 units ahead and 1.5 units down, and no walkable hit there counts
        // as an edge.
        Vector2 myLoc = (Vector2)transform.position + new Vector2(2f, 0f) * currDir;
        RaycastHit2D hit = Physics2D.Raycast(myLoc, -Vector2.up, 1.5f, WalkOnLayers);
        Debug.DrawLine(myLoc, myLoc - Vector2.up * 1.5f, Color.blue);
        ATEDGE = hit.transform == null ? "null" : "" + hit.transform.name;
        return hit.transform == null;
    }



}
