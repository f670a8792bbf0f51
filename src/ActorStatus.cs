/*
 * Holds an actor's health and hit timers and reacts to hits. Start finds the object named
 * GameController and this actor's PlatformerMovementController, then copies the Initial values
 * into the live Health, MaxHealth and WalkingSpeed fields. TakeDamage, reached through the IStatus
 * interface, subtracts damage and stuns the actor away from the striker unless the actor is prone.
 */
using UnityEngine;

public class ActorStatus : MonoBehaviour, IStatus {
    public int InitialMaxHealth;
    public int InitialWalkingSpeed;
    public bool isPlayer = false;

    [HideInInspector]
    public int Health = 0;
    [HideInInspector]
    public int MaxHealth = 0;
    [HideInInspector]
    public float WalkingSpeed = 0f;

    private float stunnedUntil = 0f;
    private float invulUntil = 0f;

    private GameController gc;
    private PlatformerMovementController move;

	void Start () {
        GameObject g = GameObject.Find("GameController");
        gc = g.GetComponent<GameController>();
        move = gameObject.GetComponent<PlatformerMovementController>();

        this.ResetForNewGame();
	}


    /// <summary>
    /// Awake runs before Start, so a player-flagged actor is kept alive across scene loads before
    /// any other setup.
    /// </summary>
    void Awake() {
        if (isPlayer) {
            Debug.Log("Preserving player from destruction!");
            DontDestroyOnLoad(transform.gameObject);
        }
    }

    void Update() {

    }

    public void ResetForNewGame() {
        this.Health = this.MaxHealth = this.InitialMaxHealth;
        this.WalkingSpeed = this.InitialWalkingSpeed;
    }

    public void TakeDamage(int dmg, Transform striker) {
        if (move.state == PlatformerMovementController.MoveState.Prone) {
            return;
        }
        this.Health -= dmg;

        // A striker left of this actor gives forceDir 1, which pushes right; an equal x gives -1.
        int forceDir = striker.position.x < transform.position.x ? 1 : -1;
        move.Stun(0.65f, forceDir);
    }

    public void ResetForNewLevel() {

    }

    public bool isInvulnerable() {
        // Uses >=, so invulnerability still holds at the exact expiry time, unlike IsStunned.
        return invulUntil >= Time.time;
    }

    public bool IsStunned() {
        return this.stunnedUntil > Time.time;
    }

    public void StunForSeconds(float t) {
        this.stunnedUntil = Time.time + t;
    }
}
