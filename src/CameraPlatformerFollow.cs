/*
 * Each frame, sets the camera's x to the player's x while keeping its own y and z.
 */
using UnityEngine;

public class CameraPlatformerFollow : MonoBehaviour {
    public Transform Player;
	
	void Update () {
		transform.position = new Vector3(Player.position.x, transform.position.y, transform.position.z);
	}
}
