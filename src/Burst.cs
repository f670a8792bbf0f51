/*
 * Spawns Count shard prefabs spread evenly over an arc centred on the object's local up direction,
 * each flung outward at Speed. Start schedules each shard at a random time within Duration.
 * FixedUpdate fires shards as their times pass and destroys the object once none are left. DoBurst
 * instead fires every shard at once, with no random timing.
 */
using UnityEngine;
using System.Collections.Generic;

public class Burst : MonoBehaviour 
{
	public Transform ShardPrefab;
	public int Count;
	public float ArcDeg;
	public float SpredDist;

	public float Speed;
	public float Duration;

	GameController gc;

	private List<float> timeline = new List<float>();
	private List<float> angles = new List<float>();

	private bool bursted = false;

	void Start () 
	{
    		GameObject gameController = GameObject.Find("GameController");
    		gc = gameController.GetComponent<GameController>();

    	// assume orientation for now
    	float startAngle = transform.localEulerAngles.z + 90 - ArcDeg/2.0f;

		for(int i = 0; i < Count; i++)
		{
			// Each time falls in [now, now + Duration), so shards come out in random order.
			float timeOfBurst = Time.fixedTime + Duration*(float)(gc.rand.NextDouble());
			timeline.Add(timeOfBurst);

			// Slot i sits at start + ArcDeg*i/Count. With Count 4 and ArcDeg 90 that gives 45,
			// 67.5, 90 and 112.5; the far end at 135 is never reached.
			float shardAngle = startAngle + ArcDeg*((float)i/(float)Count);
			angles.Add(shardAngle);

		}
	}

	void FixedUpdate()
	{

		if (timeline.Count <= 0)
		{
			Destroy(gameObject);
		}

		// Iterating over a copy lets due entries be removed from timeline inside the loop.
		foreach(float timePoint in timeline.ToArray())
		{
			if (Time.fixedTime > timePoint)
			{
				// The angle comes from gc.RemoveFromAtRandom on the angles list, not from the
				// index of the due time.
				BurstOne(gc.RemoveFromAtRandom(angles));
				timeline.Remove(timePoint);
			}
			
		}
	}

	private void BurstOne(float angle)
	{
		Vector2 offsetPos = PosFromAngle(angle);

		Transform newShard = Instantiate(ShardPrefab) as Transform;

		newShard.position = transform.position + (Vector3)offsetPos.normalized*SpredDist;

		newShard.localEulerAngles = new Vector3(0,0,AngleFromDelta(offsetPos));

		if (newShard.GetComponent<Rigidbody2D>() != null)
		{
			// Force = Speed * mass / fixedDeltaTime. Applied for one step, this changes velocity
			// by exactly Speed.
			Vector2 finalForce = offsetPos.normalized*Speed*newShard.GetComponent<Rigidbody2D>().mass/Time.fixedDeltaTime;
		    newShard.GetComponent<Rigidbody2D>().AddForce(finalForce); 
		}
	}
	
	public void DoBurst()
	{
		float startAngle = transform.localEulerAngles.z + 90 - ArcDeg/2.0f;

		for(int i = 0; i < Count; i++)
		{
		   // create shard
		   Transform newShard = Instantiate(ShardPrefab) as Transform;
		   
		   float shardAngle = startAngle + ArcDeg*((float)i/(float)Count);
	
		   Vector2 offsetPos = PosFromAngle(shardAngle);


			newShard.position = transform.position + (Vector3)offsetPos.normalized*SpredDist;

			newShard.localEulerAngles = new Vector3(0,0,AngleFromDelta(offsetPos));

			if (newShard.GetComponent<Rigidbody2D>() != null)
			{
				Vector2 finalForce = offsetPos.normalized*Speed*newShard.GetComponent<Rigidbody2D>().mass/Time.fixedDeltaTime;
			    newShard.GetComponent<Rigidbody2D>().AddForce(finalForce); 
			}
		}
		
	}
	
	private Vector2 PosFromAngle(float rot)
	{
		// Converts degrees to a unit vector: 0 gives (1,0) and 90 gives (0,1).
		float rotRadian = (rot)*Mathf.PI / 180.0f;
		
		Vector2 pos = new Vector3(Mathf.Cos(rotRadian), Mathf.Sin(rotRadian));
		
		return pos;
	}

	private float AngleFromDelta(Vector2 deltaPos)
	{
		float dx = deltaPos.x;
		float dy = deltaPos.y;
		
		// Turns a direction into a z rotation that points the shard's up axis along it. Delta
		// (1,0) gives atan2(1,0) = 90 degrees, which becomes -90 and turns up to face right.
		float zRot = (Mathf.Atan2( dx, dy ))*-180/Mathf.PI;
		
		return zRot;
	}
}
