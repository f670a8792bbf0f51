/*
 * Drives a 2D character through a state machine of walking, jumping and stun states. Each
 * FixedUpdate reads MoveInput and the jump flags, checks the ground with raycasts, and steers the
 * Rigidbody2D with forces sized to reach a goal velocity in one physics step. EnterState records
 * the switch time, sets the foot pose on the sibling PoseController and, for jumps, fixes the
 * target height. Stun, called from outside, picks either a standing stun or a flying knockdown
 * followed by a prone period, and opens a short real-time window during which Update slows game
 * time. Start must run first, because every force and pose call uses the components it caches.
 */
using UnityEngine;

public class PlatformerMovementController : MonoBehaviour
{
    public enum MoveState
    {
        Idle,
        Walk,
        Run,
        JumpRise,
        JumpPeak,
        JumpFall,
        StunStand,
        StunFly,
        Prone
    }

    /// <summary>
    /// Cleared here only on entering JumpRise, so a trigger stays pending until Idle or Walk
    /// consumes it.
    /// </summary>
    public bool JumpTriggered;
    /// <summary>
    /// When false during the rise, the jump goes straight to its peak; in Idle it also gates the
    /// jump sound.
    /// </summary>
    public bool JumpHeld;
    public string DEBUG;
    public string DEBUG_VERT;
    public MoveState state;

    public AudioClip JumpClip;
    public AudioClip LandClip;
    public float Volume = 1.0f;

    private AudioSource audioSrc;
    /// <summary>
    /// Target vertical speed for the rise; falling aims at 1.5 times it, and stun flight scales it
    /// by 0.65.
    /// </summary>
    public float JumpVelocity = 6.0f;
    /// <summary>
    /// Seconds of zero vertical speed at the top before the fall begins.
    /// </summary>
    public float JumpPeakTime = 0.1f;
    /// <summary>
    /// Largest velocity change per physics step in the air; it is halved when there is no
    /// horizontal input.
    /// </summary>
    public float JumpAirControl = 1.0f;
    /// <summary>
    /// Rise heights above the starting y, chosen by the state left when the jump began.
    /// </summary>
    public float IdleJumpHeight = 4.0f;
    public float WalkingJumpHeight = 5.0f;
    public float RunningJumpHeight = 6.0f;
    /// <summary>
    /// Layers that the ground and head raycasts can hit.
    /// </summary>
    public LayerMask WalkOnLayers;
    /// <summary>
    /// Idle only starts a walk when x is exactly -1 or 1, and Walk only stops when x is exactly 0,
    /// so values between them keep the current state.
    /// </summary>
    public Vector2 MoveInput { get; set; }

    /// <summary>
    /// Fixed time of the last EnterState, used to time the peak hang.
    /// </summary>
    private float lastSwitchTime;
    /// <summary>
    /// World y at which the rise turns into the peak.
    /// </summary>
    private float jumpUntilHeight;

    private PoseController poser;
    private int facing;

    /// <summary>
    /// Fixed-time deadlines for the stun and prone phases.
    /// </summary>
    private float StunnedUntil = 0;
    private float FullStunTime = 0;
    private float ProneUntil = 0;
    private int StunDir = 0;

    /// <summary>
    /// Counts stuns that each came within 0.7 s of the previous one; a longer gap resets it to 0.
    /// </summary>
    private int StunChainCount = 0;
    private float LastStunTime = 0;
    /// <summary>
    /// Real-time end of the hit-stop; real time is used because game time itself is slowed during
    /// it.
    /// </summary>
    private float ImpactUntil = 0;
    public int Facing
    {
        get { return facing; }
    }

    // Private things
    private ActorStatus stat;
    private Rigidbody2D r2;
    private Collider2D c2;

    /// <summary>
    /// Caches sibling components and adds a new AudioSource for the jump and land sounds; facing
    /// starts at 1.
    /// </summary>
    void Start()
    {
        r2 = gameObject.GetComponent<Rigidbody2D>();
        c2 = gameObject.GetComponent<Collider2D>();
        stat = gameObject.GetComponent<ActorStatus>();
        poser = gameObject.GetComponent<PoseController>();
        facing = 1;
        audioSrc = gameObject.AddComponent<AudioSource>();
    }

    void Update()
    {
        // While the impact window lasts, time runs at 5 percent; afterwards it climbs by 0.1 per
        // frame (0.05, 0.15, and so on, capped at 1.0), so normal speed returns after ten frames.
        if (Time.realtimeSinceStartup < ImpactUntil)
            Time.timeScale = 0.05f;
        else if (Time.timeScale != 1.0f)
            Time.timeScale = Mathf.Min(1.0f, Time.timeScale + 0.1f);
    }

    /// <summary>
    /// Starts a stun of the given length, with dir as its horizontal sign, and every call triggers
    /// a 0.05 s real-time hit-stop.
    /// </summary>
    public void Stun(float time, int dir)
    {
        ImpactUntil = Time.realtimeSinceStartup + 0.05f;
        // Hits 0.7 s apart or less add one and a longer gap restarts at 0, so the third quick hit
        // in a row reaches a count of 2.
        if (Time.fixedTime - LastStunTime < 0.7f)
            StunChainCount++;
        else
            StunChainCount = 0;
        LastStunTime = Time.fixedTime;
        
        // From the third chained hit on, the character flies for a third of the time and then lies
        // prone for twice the time; for example, time 0.9 gives 0.3 s of flight and prone until
        // 2.1 s after the hit.
        if (StunChainCount >= 2)
        {
            FullStunTime = time/3;
            StunnedUntil = Time.fixedTime + FullStunTime;
            ProneUntil = Time.fixedTime + FullStunTime + 2 * time;
            EnterState(MoveState.StunFly);
        }
        else
        {
            // Otherwise a standing stun lasts the full time.
            StunnedUntil = Time.fixedTime + time;
            FullStunTime = time;
            StunDir = dir;
            EnterState(MoveState.StunStand);
        }
    }

    /// <summary>
    /// True in both stun states and while prone.
    /// </summary>
    public bool CannotAct()
    {
        return state == MoveState.StunStand || state == MoveState.StunFly || state == MoveState.Prone;
    }

    /// <summary>
    /// True only in the grounded movement states.
    /// </summary>
    public bool IsAttackGrounded()
    {
        return state == MoveState.Idle || state == MoveState.Walk || state == MoveState.Run;
    }

    /// <summary>
    /// One step of the state machine: each state checks its exit conditions first and otherwise
    /// applies its own force. EnterState only changes the state and pose, so the new state's
    /// behaviour starts on the next step.
    /// </summary>
    void FixedUpdate()
    {
        DEBUG = string.Empty + MoveInput;
        bool grounded = IsGrounded();
        
        switch (state)
        {
            // Idle checks, in order: lost ground leads to a fall, full left or right input leads
            // to a walk, a trigger leads to a jump; with none of these it brakes horizontal
            // motion.
            case MoveState.Idle:
                if (!grounded)
                    EnterState(MoveState.JumpFall);
                else if (MoveInput.x == 1)
                {
                    facing = 1;
                    EnterState(MoveState.Walk);
                }
                else if (MoveInput.x == -1)
                {
                    facing = -1;
                    EnterState(MoveState.Walk);
                }
                else if (JumpTriggered)
                {
                    // The jump sound plays only if the button is still held when the trigger is
                    // consumed.
                    if (JumpHeld)
                        iTween.Stab(gameObject, iTween.Hash("audioclip", JumpClip,
                                                                "audiosource", audioSrc,
                                                                "volume", Volume));

                    EnterState(MoveState.JumpRise);
                }
                else
                    StopWalking();
                break;
            case MoveState.JumpRise:
                //Exit on head bump, button release, or height
                if (IsHeadBumped())
                    EnterState(MoveState.JumpFall);
                else if (!JumpHeld) //If let go, then enter peak.
                    EnterState(MoveState.JumpPeak);
                else if (transform.position.y >= jumpUntilHeight)
                    EnterState(MoveState.JumpPeak);
                else
                {
                    // Vertical speed is reset to JumpVelocity every step, so the rise keeps a
                    // constant speed against gravity.
                    SetVertSpeed(1);
                    ApplyAirControl();
                }
                    
                break;
            // The peak holds vertical speed at zero for JumpPeakTime seconds and ends early if
            // ground is found.
            case MoveState.JumpPeak:
                if (grounded)
                    EnterState(MoveState.Idle);
                else if (Time.fixedTime - lastSwitchTime > JumpPeakTime)
                    EnterState(MoveState.JumpFall);
                else
                    SetVertSpeed(0);
                // Air control runs whichever branch ran, including the step that switches state.
                ApplyAirControl();
                break;
            // Landing plays the land sound at half volume and returns to Idle; otherwise the fall
            // aims at 1.5 times JumpVelocity downward.
            case MoveState.JumpFall:
                if (grounded)
                {
                    iTween.Stab(gameObject, iTween.Hash("audioclip", LandClip,
                                                            "audiosource", audioSrc,
                                                            "volume", Volume * 0.5f));
                    EnterState(MoveState.Idle);
                }
                else
                    SetVertSpeed(-1);
                ApplyAirControl();
                break;
            // Walk checks the jump before the input, so a jump can start while a direction is
            // held; in Idle, direction input is checked first.
            case MoveState.Walk:
                if (!grounded)
                    EnterState(MoveState.JumpFall);
                else if (JumpTriggered)
                    EnterState(MoveState.JumpRise);
                else if (MoveInput.x == 0)
                    EnterState(MoveState.Idle);
                else
                {
                    UpdateFacingFromInput();
                    Walk();
                }
                break;
            case MoveState.Run:

                break;
            // Prone and the standing stun wait out their deadline, falling while airborne and
            // braking on the ground, and then return to Idle.
            case MoveState.Prone:
                if (Time.fixedTime > ProneUntil)
                    EnterState(MoveState.Idle);
                else if (!grounded)
                    SetVertSpeed(-1);
                else
                    StopWalking();
                break;
            case MoveState.StunStand:
                if (Time.fixedTime > StunnedUntil)
                    EnterState(MoveState.Idle);
                else if (!grounded)
                    SetVertSpeed(-1);
                else
                    StopWalking();
                break;
            // Flight is driven at a fixed velocity until StunnedUntil, and then the character is
            // prone until ProneUntil.
            case MoveState.StunFly:
                if (Time.fixedTime > StunnedUntil)
                    EnterState(MoveState.Prone);
                else
                    ApplyStunFly();
                break;
        }
    }

    /// <summary>
    /// Switches state, stamps the switch time and sets the foot pose; it applies no force itself.
    /// </summary>
    void EnterState(MoveState newState)
    {
        lastSwitchTime = Time.fixedTime;

        MoveState oldState = state;
        state = newState;
        switch (state)
        {
            case MoveState.Idle:
                poser.Feet = PoseController.FootPose.Idle;
                break;
            case MoveState.JumpRise:
                poser.Feet = PoseController.FootPose.Jumping;
                // Consuming the trigger here means one press starts one jump.
                JumpTriggered = false;
                // The height comes from the state being left; for example, leaving Walk at y 2
                // with WalkingJumpHeight 5 rises until y 7.
                if (oldState == MoveState.Run)
                    jumpUntilHeight = transform.position.y + RunningJumpHeight;
                else if (oldState == MoveState.Walk)
                    jumpUntilHeight = transform.position.y + WalkingJumpHeight;
                else
                    jumpUntilHeight = transform.position.y + IdleJumpHeight;
                break;
            case MoveState.JumpPeak:
                poser.Feet = PoseController.FootPose.Jumping;
                break;
            case MoveState.JumpFall:
                poser.Feet = PoseController.FootPose.Falling;
                break;
            case MoveState.Walk:
                // Restarting the cycle makes the foot and torso walk animation begin at the same
                // phase each time.
                poser.FootCycleStart = Time.time;
                poser.Feet = PoseController.FootPose.Walking;
                break;
            case MoveState.Run:
                poser.Feet = PoseController.FootPose.Walking;
                break;
            case MoveState.StunStand:
                poser.Feet = PoseController.FootPose.StunStand;
                break;
            case MoveState.StunFly:
                poser.Feet = PoseController.FootPose.StunFly;
                break;
            case MoveState.Prone:
                poser.Feet = PoseController.FootPose.Prone;
                break;
        }
    }

    /// <summary>
    /// Input x of 0 keeps the last facing; the sprite is mirrored by setting the sign of
    /// localScale.x and keeping its size.
    /// </summary>
    void UpdateFacingFromInput()
    {
        if (MoveInput.x < 0)
            facing = -1;
        else if (MoveInput.x > 0)
            facing = 1;

        Vector3 s = transform.localScale;
        transform.localScale = new Vector3(facing * Mathf.Abs(s.x), s.y, s.z);
    }

    /// <summary>
    /// Applies mass times the velocity change over fixedDeltaTime, which before gravity sets
    /// vertical speed to dir times JumpVelocity in one step. Downward aims 1.5 times faster:
    /// JumpVelocity 6 gives +6 rising, 0 at the peak and -9 falling.
    /// </summary>
    void SetVertSpeed(int dir)
    {
        float mClamp = (dir == -1) ? 1.5f : 1.0f;
        Vector2 clampVel = new Vector2(0, JumpVelocity * dir * mClamp - r2.velocity.y);
        Vector2 force = r2.mass * clampVel / Time.fixedDeltaTime;
        r2.AddForce(force);
    }

    /// <summary>
    /// Steers toward WalkingSpeed in the facing direction, or toward rest without input.
    /// </summary>
    void ApplyAirControl()
    {
        UpdateFacingFromInput();

        int dir = facing;
        if (MoveInput.x == 0.0f)
            dir = 0;

        Vector2 goalVel = new Vector2(1.0f, 0.0f) * stat.WalkingSpeed * dir;
        Vector2 deltaVel = goalVel - r2.velocity;
        // The change per step is capped at JumpAirControl, or half that when there is no input.
        // The goal has a y of 0, so the capped change also pulls vertical speed toward zero; from
        // rest with JumpAirControl 1, horizontal speed grows by 1 per step.
        Vector2 clampVel = deltaVel.normalized * Mathf.Min((dir == 0 ? 0.5f : 1f) * JumpAirControl, deltaVel.magnitude);
        Vector2 force = r2.mass * clampVel / Time.fixedDeltaTime;
        r2.AddForce(force);

    }

    /// <summary>
    /// Sets velocity in one step to 0.65 times (JumpVelocity times StunDir, half JumpVelocity);
    /// JumpVelocity 6 and StunDir 1 give (3.9, 1.95).
    /// </summary>
    void ApplyStunFly()
    {
        Vector2 goalVel = new Vector2(JumpVelocity * StunDir, 0.5f * JumpVelocity) * 0.65f;
        Vector2 deltaVel = goalVel - r2.velocity;
        Vector2 force = r2.mass * deltaVel / Time.fixedDeltaTime;
        r2.AddForce(force);
    }

    /// <summary>
    /// Sets horizontal velocity to WalkingSpeed in the facing direction, and vertical velocity to
    /// 0, in one physics step.
    /// </summary>
    void Walk()
    {
        Vector2 goalVel = new Vector2(1.0f, 0.0f) * stat.WalkingSpeed * facing;
        Vector2 deltaVel = goalVel - r2.velocity;
        Vector2 force = r2.mass * deltaVel / Time.fixedDeltaTime;
        r2.AddForce(force);
    }

    /// <summary>
    /// Cancels horizontal velocity in one step and leaves vertical motion alone.
    /// </summary>
    void StopWalking()
    {
        Vector2 goalVel = new Vector2(-r2.velocity.x, 0.0f);
        Vector2 force = r2.mass * goalVel / Time.fixedDeltaTime;
        r2.AddForce(force);
    }

    /// <summary>
    /// Grounded when any of three 0.8-unit downward rays hits WalkOnLayers; the rays start at the
    /// left edge, the center and the right edge of the collider bounds.
    /// </summary>
    bool IsGrounded()
    {
        // 1 raycast in the middle, 2 more on the sides.
        float vert = 0.80f;
        // The rays start at the bounds' vertical center, so ground is found only if it lies within
        // 0.8 below that point.
        Vector2 ctr = c2.bounds.center;
        Vector2 left = ctr + new Vector2(-c2.bounds.extents.x, 0.0f);
        Vector2 right = ctr + new Vector2(c2.bounds.extents.x, 0.0f);
        RaycastHit2D leftTerrainHit = Physics2D.Raycast(
            left,
            -Vector2.up, vert,
            WalkOnLayers);
        RaycastHit2D center = Physics2D.Raycast(
            ctr,
            -Vector2.up, vert,
            WalkOnLayers);
        RaycastHit2D rightTerrainHit = Physics2D.Raycast(
            right,
            -Vector2.up, vert,
            WalkOnLayers);
        // These lines are drawn only for debugging in the scene view.
        Debug.DrawLine(left, left - Vector2.up * vert);
        Debug.DrawLine(ctr, ctr - Vector2.up * vert);
        Debug.DrawLine(right, right - Vector2.up * vert);
        return (leftTerrainHit.collider != null || center.collider != null || rightTerrainHit.collider != null);
    }

    /// <summary>
    /// A single 1-unit upward ray is cast from the transform position, not from the collider
    /// center.
    /// </summary>
    bool IsHeadBumped()
    {
        Vector2 ctr = transform.position;
        RaycastHit2D center = Physics2D.Raycast(
            ctr,
            Vector2.up, 1.0f,
            WalkOnLayers);
        Debug.DrawLine(ctr, ctr + Vector2.up);
        return (center.collider != null);
    }
}
