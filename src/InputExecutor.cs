/*
 * Reads mouse and keyboard each frame in Update and hands the result to Executor each physics
 * step. Trigger flags are set on button-down and cleared only after FixedUpdate has passed them
 * on. A click in a frame with no physics step is therefore kept for the next step instead of lost.
 */
using UnityEngine;

public class InputExecutor : MonoBehaviour 
{

	public AbstractControlExecutor Executor;

	Transform gunTransform;

	BasicMoveController move;
	GunSubController gunsub;
	
	Vector2 ctrAim;
	Vector2 ctrMove;
	bool ctrTrigger;
	bool ctrSecTrigger;

	PlayerStatus pstat;

	private Camera mainCamera;
	// Use this for initialization
	void Start () {
		pstat = gameObject.GetComponent<PlayerStatus>();
		move = gameObject.GetComponent<BasicMoveController>();
		gunsub = gameObject.GetComponent<GunSubController>();
		gunTransform = transform.Find("Gun");

		    GameObject mainCameraGO = GameObject.Find("Main Camera");
    		if (mainCameraGO == null)
    		{
    		  Debug.LogError("Input Contoller could not find 'Main Camera' game object.  Required for getting mouse input.  Fix it.");
			 
			}
			mainCamera = mainCameraGO.GetComponent<Camera>();

	}
	
	// Update is called once per frame
	void Update () 
	{

		ProcessInput();

	}


	void ProcessInput()
	{
		// Handle aim
		Vector2 mouseWorldPoint = mainCamera.ScreenToWorldPoint(Input.mousePosition);

		ctrAim = mouseWorldPoint;

		float xMove = 0;
		float yMove = 0;
		// Handle movement
		if (Input.GetKey (KeyCode.W) ||  Input.GetKey (KeyCode.UpArrow))
		{
			yMove = 1;
		} else if (Input.GetKey (KeyCode.S) || Input.GetKey (KeyCode.DownArrow)){
			yMove = -1;

		}

		if (Input.GetKey (KeyCode.D) || Input.GetKey (KeyCode.RightArrow))
		{
			xMove = 1;
		} else if (Input.GetKey (KeyCode.A) || Input.GetKey (KeyCode.LeftArrow)){
			xMove = -1;

		}


		ctrMove = new Vector2(xMove, yMove);
		


		
		// Handle gun
		if (Input.GetMouseButtonDown(0))
		{
			ctrTrigger = true;
		}

		if (Input.GetMouseButtonDown(1))
		{
			ctrSecTrigger = true;
		}

	}


	void FixedUpdate()
	{
		// Refreshes the walk speed from PlayerStatus every step, so status changes take effect
		// immediately.
		move.WalkSpeed = pstat.WalkingSpeed;

		Executor.ExecuteControls(move, ctrMove, gunsub, gunTransform, ctrAim,  ctrTrigger, ctrSecTrigger);

		ctrTrigger = ctrSecTrigger = false;
	}
}
