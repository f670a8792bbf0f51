/*
 * Each frame, sets the object to its start position plus TrailFactor times the camera position;
 * 0.5 follows the camera at half its movement.
 */
using UnityEngine;

public class ParallaxMover : MonoBehaviour 
{
	private Vector3 origPos;
	private Transform cam;
	public float TrailFactor = 0.5f;
	
	void Start () 
	{
		origPos = transform.position;
		
		cam = GameObject.Find("Main Camera").transform;
		
	}
	
	void Update () 
	{
		
		Vector3 targetPos = origPos + cam.position*TrailFactor; 
		transform.position = targetPos;
		
		
	}
}
