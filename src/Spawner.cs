/*
 * Builds up energy each physics step and spawns a copy of SpawnPrefab, with this object's position
 * and rotation, once SpawnDelay has passed and the pool covers EnergyCost.
 */
using UnityEngine;

public class Spawner : MonoBehaviour 
{
	public Transform SpawnPrefab;
	public float EnergyCost;
	public float EnergyIncomePerSec;

	public float EnergyStartingPool;
	private float energyPool;
    public float SpawnDelay = 1;
	private float lastSpawnTime;
   
	void Start () 
	{
		energyPool = EnergyStartingPool;
		lastSpawnTime = Time.fixedTime;
	}
	
	void FixedUpdate()
	{
		// Income 2/s, cost 5 and a starting pool of 0 reach cost after 2.5 s. Energy keeps
		// building while the delay runs.
		energyPool += Time.fixedDeltaTime*EnergyIncomePerSec;
		if (Time.fixedTime - lastSpawnTime > SpawnDelay && energyPool >= EnergyCost)
		{
			energyPool -= EnergyCost;

			DoSpawn();

		}
	}
	
	private void DoSpawn()
	{
	   // Start sets this time too, so even a full starting pool waits SpawnDelay before the first
	   // spawn.
	   lastSpawnTime = Time.fixedTime;
	   Transform newGuy = Instantiate(SpawnPrefab) as Transform;
	   newGuy.position = transform.position;
	   newGuy.localEulerAngles = transform.localEulerAngles;
	}
}
