/*
 * After StartDropping, spawns a random prefab from JuicePrefabs every DropInterval for
 * DropTimeSpan seconds. Each one lands inside a PositionDelta-sized box centred at the object's
 * position plus PositionOffset.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class JuiceDropper : MonoBehaviour 
{
	public List<Transform> JuicePrefabs;

	public float DropTimeSpan;
	public float DropInterval;

	public Vector2 PositionDelta;
	public Vector2 PositionOffset;

	// No drops until StartDropping sets this.
	private float startTime = float.NegativeInfinity;
	private float lastDropTime;

	private GameController gc;

	void Start () 
	{
    		GameObject gameController = GameObject.Find("GameController");
    		gc = gameController.GetComponent<GameController>();
	}

	public void StartDropping()
	{
		startTime = Time.time;
		// Zero makes the first step after starting drop at once, once Time.time exceeds
		// DropInterval.
		lastDropTime = 0;
	}

	void FixedUpdate()
	{
		if (Time.time - startTime > DropTimeSpan)
		{
			return;
		}


		if (Time.time - lastDropTime > DropInterval)
		{
			lastDropTime = Time.time;

			int juiceIx = gc.rand.Next(0, JuicePrefabs.Count);
			Transform newJuice = Instantiate(JuicePrefabs[juiceIx]) as Transform;

			// Each axis ranges over [-Delta/2, Delta/2). Delta (2,1) gives x in [-1, 1) and y in
			// [-0.5, 0.5).
			newJuice.position = transform.position + (Vector3)PositionOffset + (Vector3)(PositionDelta*((float)gc.rand.NextDouble()) -PositionDelta*0.5f);

		}
	}
}
