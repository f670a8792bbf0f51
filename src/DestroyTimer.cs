/*
 * Destroys its game object once more than Countdown seconds have passed since Start.
 */
using UnityEngine;

public class DestroyTimer : MonoBehaviour {

	float startTime;
	public float Countdown = 5.0f;

	// Use this for initialization
	void Start () {
	
		startTime = Time.time;
	
	}
	
	void FixedUpdate () {

		if (Time.time - startTime > Countdown) {
			Object.Destroy(this.gameObject);
		}
	
	}
}
