/*
 * When an object tagged Player touches this box, ends the level with the WinResult set on it.
 */
using UnityEngine;

public class TestBoxCollision : MonoBehaviour 
{
	public bool WinResult;

	GameController gc;
	void Start () 
	{
		GameObject gameController = GameObject.Find("GameController");
		gc = gameController.GetComponent<GameController>();

	}
	
	void OnCollisionEnter2D(Collision2D coll) 
	{
		if (coll.gameObject.tag == "Player")
		{
			gc.EndLevelWithResult(WinResult);
		}
	}
}
