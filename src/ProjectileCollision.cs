/*
 * On the first collision, damages objects tagged Player or Monster, and stuns and knocks back
 * monsters. It then spawns an optional explosion, shakes the camera and destroys the projectile.
 */
using UnityEngine;

public class ProjectileCollision : MonoBehaviour 
{
	public int DamageDealt = 1;
	public Transform ExplosionPrefab;

	public float StunTime = 0.1f;
	public float Knockback = 0.5f;

	GameController gc;
	private GameObject cameraGO;
	
	void Start () 
	{
    		GameObject gameController = GameObject.Find("GameController");
    		gc = gameController.GetComponent<GameController>();

    		cameraGO  = GameObject.Find("Main Camera");	
	}
	
	void OnCollisionEnter2D(Collision2D coll) 
	{
		if (coll.gameObject.tag == "Player")
		{
			PlayerStatus plStat = coll.gameObject.GetComponent<PlayerStatus>();
			
			plStat.TakeDamage(DamageDealt);
		}

		if (coll.gameObject.tag == "Monster")
		{
			MonsterStatus mStat = coll.gameObject.GetComponent<MonsterStatus>();
			
			mStat.TakeDamage(DamageDealt);

			// Blends the direction from projectile to monster with the projectile's travel
			// direction, half each. Both (1,0) give (1,0); opposite directions cancel to zero.
			Vector2 knockbackToApply = ((Vector2)(coll.transform.position - transform.position).normalized)*0.5f + 
																   GetComponent<Rigidbody2D>().velocity.normalized*0.5f;


			mStat.Stun( StunTime, knockbackToApply * Knockback  );

		}


		if (ExplosionPrefab != null)
		{
			Transform boom = Instantiate(ExplosionPrefab) as Transform;
			boom.position = transform.position;
		}

		if( cameraGO != null)
		{
			iTween.ShakePosition( cameraGO, new Vector3(0.1f, 0.1f, 0), 0.05f);
		}


		// The projectile is destroyed on contact with anything, not only with targets.
		Destroy(gameObject);
	}
}
