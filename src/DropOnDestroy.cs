/*
 * When the object is destroyed, it spawns every prefab in Drops around its position. It skips this
 * during shutdown and whenever the game is not running.
 */
using UnityEngine;
using System.Collections.Generic;

public class DropOnDestroy : MonoBehaviour 
{

	public List<Transform> Drops;
	GameController gc;
	public float Spread = 0.75f;


	void Start () 
	{
    		GameObject gameController = GameObject.Find("GameController");
    		gc = gameController.GetComponent<GameController>();

	}
	

	void OnDestroy()
    {
        if (!gc.IsGameShuttingDown)
        {
		    Drop();
        } else 
        {
            Debug.Log("DropOnDestroy skipping drop because isGameShuttingDown true");
        }
    }

    private void Drop()
	{
		if (gc.isGameRunning())
		{
		   foreach(Transform dr in Drops)
		   {
			  Transform newOne = Instantiate(dr) as Transform;

			  newOne.position = GetRandomPosition() + transform.position;
		   }
		}
	}

	private Vector3 GetRandomPosition()
	{
		// Normalizing a random vector from the unit square puts every drop exactly Spread away
		// from the object; with Spread 0.75 each lands 0.75 units out.
		return new Vector3((float)gc.rand.NextDouble()*2-1, (float)gc.rand.NextDouble()*2-1).normalized*Spread;
	}
}
