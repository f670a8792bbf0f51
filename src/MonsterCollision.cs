/*
 * When this object first collides with an object tagged "Player", it calls TakeDamage with
 * DamageDealt on that object's PlayerStatus component.
 */
using UnityEngine;

public class MonsterCollision : MonoBehaviour {

	public int DamageDealt = 1;
	GameController gc;
	
	// Use this for initialization
	void Start () {
	
		GameObject go = GameObject.Find("GameController");
		gc = go.GetComponent<GameController>();

	}

	void OnCollisionEnter2D(Collision2D coll) {
        if (coll.gameObject.tag == "Player") {
            PlayerStatus ps = 
                coll.gameObject.GetComponent<PlayerStatus>();
            ps.TakeDamage(DamageDealt);
        }
	}

}
