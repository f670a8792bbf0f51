using UnityEngine;

public class StunController : MonoBehaviour {

	Color origCol;
	SpriteRenderer srend;

	//sprite by default is grey, so it'll darken.
	// desaturation doen't seem to work very well.

	//White is a bleach haze
	// Clear disables the sprite renderer.
	Color stunCol = Color.white;


	// Use this for initialization
	void Start () {
	
		srend = gameObject.GetComponent<SpriteRenderer>();
		// The original colour is captured here for EndStun to restore, so Start must run before
		// StartStun or EndStun.
		origCol = srend.color;


	}
	
	// Update is called once per frame
	void Update () {

	}

	public void StartStun() {
		srend.color = stunCol;
	}

	public void EndStun() {
		srend.color = origCol;
	}

}
