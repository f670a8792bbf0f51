/*
 * Makes a block react when the object named Ball collides with it. Each accepted hit plays an
 * optional sound, passes BoostHit to the ball's BallStatus and counts hitsRemaining down. At zero
 * the block disables its collider and punches its scale, destroying itself when that tween
 * finishes. Blocks whose name starts with HealthBlock lose their collider once the GameController
 * reports the game already won.
 */
using UnityEngine;

public class BlockController : MonoBehaviour {
    public int hitsRemaining = 0;               // set it to 0 in each prefab you create

    public int HitsToBreak = 1;
    public float TweenTime = 0.225f;
    public float Volume = 1f;
    public AudioClip BreakClip;
    private AudioSource audioSrc;
    public Vector2 BoostHit = Vector2.zero;
    private GameController gc;

    private Collider2D mycol;
    private bool isHealth;
    private float lastHitTime;

	void Start () {
	    GameObject g = GameObject.Find("GameController");
        gc = g.GetComponent<GameController>();
        audioSrc = gameObject.AddComponent<AudioSource>();
        // Start overwrites the inspector value with HitsToBreak, and MultiHitBlockSpriteChanger
        // reads this count each frame.
        this.hitsRemaining = HitsToBreak;
        mycol = transform.GetComponent<Collider2D>();
        this.isHealth = name.StartsWith("HealthBlock");
	}

    void FixedUpdate() {
        if (gc.isGameAlreadyWon() && isHealth) {
            mycol.enabled = false;
        }
    }

    void OnCollisionEnter2D(Collision2D col) {
        if (col.gameObject.name != "Ball") { return; }
        TakeHit(col.gameObject);
    }

    void OnCollisionStay2D(Collision2D col) {
        if (col.gameObject.name != "Ball") { return; }
        // A ball resting against the block registers a new hit only every half second of fixed
        // time.
        if (Time.fixedTime - this.lastHitTime > 0.5f) {
            TakeHit(col.gameObject);
        }
    }

    private void TakeHit(GameObject ballgo) {
        lastHitTime = Time.fixedTime;
        if (BreakClip != null) {
            iTween.Stab(gameObject, iTween.Hash(   "audioclip", BreakClip,
                                                   "audiosource", audioSrc,
                                                   "volume", Volume));
        }
        if (BoostHit != Vector2.zero) {
            BallStatus bstat = ballgo.GetComponent<BallStatus>();
            bstat.AddBoost(BoostHit);
        }

        hitsRemaining--;
        if (hitsRemaining <= 0) {
            // iTween calls CompleteDeath on this object by name when the punch finishes.
            iTween.PunchScale(gameObject, iTween.Hash( "amount", new Vector3(1.5f, 1.5f, 0f),
                                                       "time", TweenTime,
                                                       "oncomplete", "CompleteDeath"));
            // The collider goes off at once, so no further collisions count while the death tween
            // plays.
            mycol.enabled = false;
        } else {
            iTween.PunchScale(gameObject, iTween.Hash( "amount", new Vector3(1.35f, 1.35f, 0f),
                                                       "time", TweenTime * 0.8f));
        }
    }

    private void CompleteDeath() {
        iTween.Stop(gameObject);  // just in case
        Destroy(gameObject);
    }
}
