/*
 * Tracks a monster's health and stun state. TakeDamage pushes it upward, lowers Health, starts the
 * juice dropper and calls Die at zero or below; Stun slides it along direction with iTween and
 * tints it through any StunController for t seconds.
 */
using UnityEngine;

public class MonsterStatus : MonoBehaviour {

	public int Health = 1;

	public JuiceDropper DamageJuiceDropper;

	public float WalkingSpeed = 3.0f;

	bool dead = false;
	bool stunned = false;

	float stunUntil;

	GameController gc;
	Rigidbody2D r2;


	// Use this for initialization
	void Start () {
	
		GameObject go = GameObject.Find("GameController");

		gc = go.GetComponent<GameController>();
		r2 = this.transform.GetComponent<Rigidbody2D>();

	}
	
	public bool IsDead() {
		return dead;
	}

	/// <summary>
	/// Before any Stun call stunUntil is 0, so this returns false.
	/// </summary>
	public bool IsStunned() {
		return (Time.time < stunUntil);
	}

	public void Die() {
		dead = true;
		Destroy(gameObject);
	}

	public void Stun(float t, Vector2 direction) {

		stunUntil = Time.time + t;
		iTween.MoveBy(
			this.gameObject,
			iTween.Hash("amount", (Vector3) direction,
				"time", t,
				"easetype",
				iTween.EaseType.easeOutBack));

		// The stun tint lasts as long as the stun.
		StunController stunCtrl = GetComponent<StunController>();
		if (stunCtrl != null) {
			stunCtrl.StartStun();
			stunCtrl.Invoke("EndStun", t);
		}
	}

	public void TakeDamage(int dmg) {
		
		Debug.Log("Monster " + name + " taking damage: " + dmg);
		if (r2 != null) {
			Vector2 dir = new Vector2(0.0f, 3.0f);
			// Sized to change velocity by 3 units/s upward in one fixed step, e.g. mass 1 at a
			// 0.02 s step gives force 150.
			Vector2 force = (r2.mass * dir / Time.fixedDeltaTime);
			r2.AddForce(force);
		}

		Health -= dmg;

		if (DamageJuiceDropper != null) {
			DamageJuiceDropper.StartDropping();
		}

		// Health may go below zero. Die removes the monster.
		if (Health <= 0) {
			Die();
		}
		
	}


}
