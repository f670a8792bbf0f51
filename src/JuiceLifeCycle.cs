/*
 * At start, adds a random splatter to MoveVector. The object then drifts for MoveTime seconds and
 * is destroyed after LifeSpan.
 */
using UnityEngine;

public class JuiceLifeCycle : MonoBehaviour 
{
	public float LifeSpan;
	
	public float MoveTime;
	public Vector2 MoveVector;

	public Vector2 Splatter;

	private float startTime;
	

	GameController gc;
	
	void Start () 
	{
    		GameObject gameController = GameObject.Find("GameController");
    		gc = gameController.GetComponent<GameController>();
		startTime = Time.time;

		// Each component falls in [0.5, 1.5) times Splatter, so it keeps Splatter's sign;
		// Splatter.x 2 gives 1 to 3.
		Vector2 splatterMove = new Vector2((float)(gc.rand.NextDouble()*Splatter.x + 0.5f*Splatter.x),
										   (float)(gc.rand.NextDouble()*Splatter.y + 0.5f*Splatter.y));

		MoveVector = MoveVector + splatterMove;

	}
	
	void FixedUpdate()
	{
		if (Time.time - startTime > LifeSpan)
		{
			Destroy(gameObject);
		
			return;
		}


		if (Time.time - startTime < MoveTime)
		{
			transform.position = transform.position + (Vector3)MoveVector*Time.fixedDeltaTime;
		}
	}
}
