using UnityEngine;

public class PlayerStatus : MonoBehaviour {

	public int Health = 5;

	public float WalkingSpeed = 4.0f;

	GameController gc;

	// Use this for initialization
	void Start () {

		GameObject go = GameObject.Find("GameController");
		gc = go.GetComponent<GameController>();

	}

	public void TakeDamage(int dmg) {

		Debug.Log("Player " + name + " taking damage: " + dmg);
		Health -= dmg;

		// A player at 0 health loses the level.
		if (Health <= 0) {
			gc.EndLevelWithResult(false);
		}
	}

}
