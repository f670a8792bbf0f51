/*
 * Controls the ball: serving, hit-stop impacts, steady speed and bounce sounds. A hit arrives
 * through TakeDamage, which stops the ball, plays a flash and sound, and drops Time.timeScale to
 * 0.025 so play nearly freezes. FixedUpdate counts the impact down, and EndImpact then restores
 * time and launches the ball at HitSpeed. Outside impacts it keeps the ball in bounds, leaves
 * trails at high speed, holds a minimum horizontal speed while the game runs and applies its own
 * gravity. Velocity changes use forces sized to reach a target within one fixed step.
 */
using UnityEngine;

public class BallStatus : MonoBehaviour, IStatus {
    public float HitSpeed = 12f;
    public float MinSpeed = 6f;
    public float GravityAccel = 1f;
    public int ImpactFrames = 2;

    public Transform ImpactFlashPrefab;
    public Transform BallTrailPrefab;

    public Transform ScalePopOverlay;
    private SpriteRenderer overlayRend;

    public AudioClip HitClip;
    public AudioClip SmallBounceClip;
    public AudioClip BounceClip;
    public float Volume = 1f;
    public float BounceSoundSpeedThreshold = 8f;
    private AudioSource audioSrc;
    private AudioSource hitSrc;

    private int impactCountdown = 0;
    private Vector2 impactDir;
    private Transform impactRacket;
    private bool isImpacting = false;
    /// <summary>
    /// Hits within 0.22 seconds of fixed time after the last accepted one are ignored.
    /// </summary>
    private float noRehitUntil = 0f;

    /// <summary>
    /// Set by PlaceForServe and cleared by the next hit; while it is set, the ball only spins and
    /// no other ball logic runs.
    /// </summary>
    private bool waitingForServe = false;


    /// <summary>
    /// Pending velocity change summed from AddBoost calls until ApplyBoost spends it.
    /// </summary>
    private Vector2 boost = Vector2.zero;
    private Vector2 Heading;
    private Rigidbody2D r2;
    private Collider2D col;
    private GameController gc;
	void Start () {
        GameObject g = GameObject.Find("GameController");
        gc = g.GetComponent<GameController>();
        r2 = transform.GetComponent<Rigidbody2D>();
        col = transform.GetComponent<Collider2D>();
        audioSrc = gameObject.AddComponent<AudioSource>();
        hitSrc = gameObject.AddComponent<AudioSource>();
        overlayRend = this.ScalePopOverlay.GetComponent<SpriteRenderer>();
	}

    private void StartImpact(Transform racket) {
        this.isImpacting = true;
        // Cancels the current velocity on the next physics step, so the ball hangs in place during
        // the hit-stop.
        AccelToVel(Vector2.zero);
        r2.angularVelocity = 0f;
        impactRacket = racket;

        // The absolute x makes every hit head toward +x, whichever side the striker's root is on.
        Vector2 hitDir = ((transform.position - racket.root.position)).normalized;
        Vector2 forwardness = new Vector2(Mathf.Abs(hitDir.x), hitDir.y);
        // Averages the hit direction with a fixed forward-and-slightly-up vector; a hit from
        // straight below, hitDir (0,1), gives 0.5*((0.98,0.20)+(0,1)) ≈ (0.49,0.60).
        impactDir = 0.5f * (new Vector2(1f, 0.2f).normalized + forwardness);
        
        // The flash sits 0.6 units behind the ball along the outgoing direction.
        ImpactFlash(transform.position - (Vector3)impactDir * 0.6f, impactDir);
        iTween.Stab(gameObject, iTween.Hash(  "audioclip", HitClip,
                                              "audiosource", hitSrc,
                                              "volume", Volume,
                                              "delay", 0.025f));
        // FixedUpdate runs on scaled time, so at timeScale 0.025 each counted step lasts forty
        // times longer in real time.
        impactCountdown = ImpactFrames;
        overlayRend.enabled = true;
        Time.timeScale = 0.025f;
    }

    private void EndImpact() {
        Time.timeScale = 1f;
        overlayRend.enabled = false;
        r2.angularVelocity = -600;
        // impactDir is usually shorter than 1, so it is normalized before scaling to HitSpeed.
        Vector2 endVelocity = impactDir.normalized * HitSpeed;
        AccelToVel(endVelocity);
        isImpacting = false;
        Debug.Log("Hitting the ball w/ dir " + impactDir);
    }

    private void LeaveTrail() {
        Transform trail = (Transform)Instantiate(BallTrailPrefab);
        trail.position = transform.position;
        trail.eulerAngles = transform.eulerAngles;
    }

    private void ImpactFlash(Vector3 loc, Vector2 dir) {
        Transform t = (Transform)Instantiate(ImpactFlashPrefab);
        t.position = loc;
        // Vector2.Angle is unsigned, so left and right directions with the same tilt get the same
        // flash rotation.
        t.eulerAngles = new Vector3(0f, 0f, 45f - Vector2.Angle(Vector2.up, dir));
        iTween.PunchScale(t.gameObject, iTween.Hash( "amount", new Vector3(1.1f, 1.1f, 0f),
                                                     "time", 0.3f));
    }

    private bool StillImpacting() {
        // The impact ends when the counted steps run out, or earlier as soon as the ball stops
        // touching the racket collider.
        if (this.impactCountdown <= 0) { return false; }
        Collider2D racketCol = impactRacket.GetComponent<Collider2D>();
        return col.IsTouching(racketCol);
    }

	void FixedUpdate () {
        if (waitingForServe) {
            r2.angularVelocity = -60;
            return;
        }

        if (isImpacting) {
            // The countdown drops before the check, so with ImpactFrames 2 the impact lasts at
            // most two steps.
            impactCountdown--;
            if (!StillImpacting()) { EndImpact(); }
            return;
        }

        BoundsCheck();

        // Trails spawn only above 80% of HitSpeed, which is 9.6 with the default of 12.
        if (r2.velocity.magnitude > HitSpeed * 0.8f) {
            LeaveTrail();
        }
        if (gc.isGameRunning()) {
            // apply force if < MinSpeed
            if (Mathf.Abs(r2.velocity.x) < MinSpeed) {
                // The current horizontal sign is kept, and a zero x velocity counts as positive
                // and is pushed to +MinSpeed.
                float targetXVel = r2.velocity.x < 0f ? -MinSpeed : MinSpeed;
                float velDiff = targetXVel - r2.velocity.x;
                Vector2 velNeeded = new Vector2(velDiff, 0f);
                // Force times fixedDeltaTime over mass equals velDiff, so this sets x speed to
                // MinSpeed within one step, before drag and other forces act.
                Vector2 forceNeeded = velNeeded * r2.mass / Time.fixedDeltaTime;
                r2.AddForce(forceNeeded);
            }
        }

        ApplyGravity();    // part of BallStatus because it changes w/ impact-ing
	}

    private void BoundsCheck() {
        // Outside the box x -8 to 12, y -4.5 to 5, the ball is stopped and moved to (3,0).
        if (transform.position.x < -8f ||
            transform.position.x > 12f ||
            transform.position.y < -4.5 ||
            transform.position.y > 5f)
        {
            r2.velocity = Vector2.zero;
            transform.position = new Vector3(3f, 0f, 0f);
        }
    }

    public void TakeDamage(int dmg, Transform striker) {
        // dmg is not used; any accepted hit, including one during serve, starts an impact from the
        // striker.
        if (this.noRehitUntil > Time.fixedTime) { return; }
        this.noRehitUntil = Time.fixedTime + 0.22f;
        this.waitingForServe = false;
        StartImpact(striker);
    }

    public void OnLevelWasLoaded(int x) {
        PlaceForServe();
    }

    public void AddBoost(Vector2 b) {
        // Boosts from several calls made before ApplyBoost runs add together and are applied once.
        this.boost += b;
        // must wait for 1 frame to apply boost
        Invoke("ApplyBoost", 0.01f);   
    }

    public void HandleBounce(Vector2 dir) {
        // Slow bounces use the small clip, at half volume again when the game is not running.
        if (r2.velocity.magnitude < this.BounceSoundSpeedThreshold) {
            iTween.Stab(gameObject, iTween.Hash( "audioclip", SmallBounceClip,
                                                 "audiosource", audioSrc,
                                                 "volume", Volume * 0.5f * (gc.isGameRunning() ? 1f : 0.5f)));
        } else {
            iTween.Stab(gameObject, iTween.Hash( "audioclip", BounceClip,
                                                 "audiosource", audioSrc,
                                                 "volume", Volume * 0.7f));
        }
    }

    private void ApplyBoost() {
        // Returns early when an earlier scheduled call has already spent the summed boost.
        if (boost == Vector2.zero) { return; }
        Vector2 forceNeeded = boost * r2.mass / Time.fixedDeltaTime;
        r2.AddForce(forceNeeded);
        Debug.Log(name + " applied boost " + boost + " at vel " + r2.velocity);
        boost = Vector2.zero;
    }

    private void PlaceForServe() {
        this.waitingForServe = true;
        r2.velocity = Vector2.zero;
        r2.angularVelocity = -60f;
        // The ball serves from (-3.5,0), and clearing boost makes any pending ApplyBoost do
        // nothing.
        transform.position = new Vector3(-3.5f, 0f, 0f);
        this.boost = Vector2.zero;
    }

    private void ApplyGravity() {
        // Sized like the other force helpers, so this removes GravityAccel of speed per fixed
        // step, not per second.
        Vector2 forceNeeded = new Vector2(0f, -this.GravityAccel) * r2.mass / Time.fixedDeltaTime;
        r2.AddForce(forceNeeded);
    }

    // applies whatever force is necessary for ball to move at vel
    private void AccelToVel(Vector2 vel) {
        // For example, going from velocity (2,0) to zero applies a force of (-2,0) times mass over
        // fixedDeltaTime.
        Vector2 diff = vel - r2.velocity;
        Vector2 forceNeeded = diff * r2.mass / Time.fixedDeltaTime;
        r2.AddForce(forceNeeded);
    }






}
