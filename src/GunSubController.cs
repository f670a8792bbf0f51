/*
 * Runs a primary and a secondary gun as a state machine. Callers set AimPoint and call the trigger
 * methods, which only queue requests. Each FixedUpdate lowers and freezes the gun when Disabled.
 * Otherwise it raises the gun, rotates it toward the aim and advances the states. Ready goes to
 * Reload when the primary is empty or a reload is queued, or to a firing state and then Recoil and
 * back to Ready. Firing states pass straight into Recoil inside EnterState, so the gun is never
 * left sitting in one.
 */
using UnityEngine;

public class GunSubController : MonoBehaviour 
{
	public Gun gunInfo;
	public Gun secondaryInfo;
	public Transform gun;


	public Transform ReloadBar;
	
	public Vector2 AimPoint {get; set;}
	public Transform firePoint {get; set;}
	public bool Disabled {get; set;}


	private enum WState {Sprinting, Marathon, Ready, FiringPrimary, FiringSecondary, Recoil, Reload, Switch};

	private WState state;
	private float lastStateChangeTime;
	private float lastSprintingTime;
	
	private float startRecoilTime;
	private float startReloadTime;

	private bool triggerQueued = false;
	private bool secondaryTriggerQueued = false;
	private bool reloadQueued = false;

	private GameObject cameraGO;

	private GameController gc;

	private AudioSource asrc;
	private AudioClip aclip;

	void Start () 
	{
		GameObject gameController = GameObject.Find("GameController");
		gc = gameController.GetComponent<GameController>();

		cameraGO  = GameObject.Find("Main Camera");

   		firePoint = gun.Find("FirePoint");

		Disabled = false;

		if (ReloadBar != null)
		{
			ReloadBar.GetComponent<Renderer>().enabled = false;
		}

		// The secondary is loaded only here and in ReloadSecondary; the Reload state refills just
		// the primary.
		ReloadSecondary();


		EnterState(WState.Ready);
	}

	public void HandleSwitch()
	{
		firePoint = gun.Find("FirePoint");
		gunInfo.Reload();
	}

	void FixedUpdate()
	{

		// Runs before the Disabled check so the bar is hidden while the gun is disabled.
		ShowReloadBar();

		if (Disabled)
        {
			gun.transform.localPosition = new Vector3( 0, -0.1f, 0);
			triggerQueued = false;
			secondaryTriggerQueued = false;
			return;
        }

		gun.transform.localPosition = new Vector3( 0, 0.03f, 0);
		FaceGunToAim();
		FUpdateGun();

	}


	private void FUpdateGun()
	{
        // Mirrors the gun whenever the aim point lies to the right of the holder.
        if (AimPoint.x > transform.position.x)
		{
            gun.localScale = new Vector3(-1,1,1);
        }
		else
		{
            gun.localScale = Vector3.one;
        }


        switch(state)
		{


			case WState.Ready:
				// Reload takes priority over the primary, and the primary over the secondary. A
				// secondary request with no ammo is dropped so it cannot fire later.
				if (gunInfo.isEmpty() || reloadQueued){
					EnterState(WState.Reload);

				} else if (triggerQueued) {
					EnterState( WState.FiringPrimary);

				} else if (secondaryTriggerQueued){
					// only fire if ammo
					if (secondaryInfo.loadedAmmo > 0) {
						EnterState(WState.FiringSecondary);
					} else {
						secondaryTriggerQueued = false;
					}

				} 
			break;
			
			
			case WState.Recoil:

				// The primary's RefireDelay also times recoil after a secondary shot.
				if (Time.time - startRecoilTime > gunInfo.RefireDelay)
				{
					EnterState(WState.Ready);
				}

			break;

			case WState.Reload:

			    // A secondary shot interrupts the reload. Back in Ready, an empty primary
			    // re-enters Reload, which restarts the timer.
			    if (secondaryTriggerQueued && secondaryInfo.loadedAmmo > 0)
				{
					EnterState(WState.FiringSecondary);
				}  
				else if (triggerQueued && !gunInfo.isEmpty())
				{

					EnterState(WState.FiringPrimary);
					reloadQueued = false;

				} else if (Time.time - startReloadTime > gunInfo.ReloadTime) {

				  	// With ReloadTime 1.5 and a reload started at 10.0, the magazine refills on
				  	// the first step after 11.5.
				  	gunInfo.Reload();
				  	EnterState(WState.Ready);

					reloadQueued = false;
				} 

			break;

			
			
			
		}
	}
	
	private void EnterState(WState newState)
	{

		state = newState;
		
		switch (newState)
		{
			
			case WState.FiringPrimary:

				FireWeapon();
				EnterState(WState.Recoil);

			break;
		

			case WState.FiringSecondary:

				FireSecondary();
				EnterState(WState.Recoil);

			break;
		

			case WState.Recoil:

				startRecoilTime = Time.time;

			break;
			

			case WState.Reload:
				
				startReloadTime = Time.time;

				// Clears requests queued before the reload, so they cannot fire once it ends.
				triggerQueued =false;
				secondaryTriggerQueued = false;

			break;
						

					
		}
	}
	
	public void PullTrigger()
	{
		if (Disabled)
		{
			return;
		}
		
		// Primary requests count only in Ready, so clicks during recoil or reload are dropped. The
		// secondary is also accepted during Reload.
		if (state == WState.Ready)
		{
			triggerQueued = true;
		}
		
	}

	public void PullSecondaryTrigger()
	{
		if (Disabled)
		{
			return;
		}

		if (state == WState.Ready || state == WState.Reload)
		{
			secondaryTriggerQueued = true;
		}
	}



	private void FaceGunToAim()
	{
		if (gun == null)
		{
			return;
		}

		float dx = AimPoint.x - gun.position.x;
		float dy = AimPoint.y - gun.position.y;
		

		
		// Rounds to whole degrees, using the same convention of pointing the up axis at the aim.
		float zRot = Mathf.RoundToInt(Mathf.Atan2( dx, dy )*-180/Mathf.PI);
		gun.eulerAngles = new Vector3(0,0,zRot);
	}

	public void FireWeapon()
	{
		DoFire(gunInfo);
	}

	public void FireSecondary()
	{
		DoFire(secondaryInfo);
	}

	public void ReloadSecondary()
	{
		secondaryInfo.Reload();
	}

	private void DoFire(Gun gun)
	{
        if( gun.Projectile == null)
        {
			// Returns before ammo is spent, so a gun with no projectile never loses ammo.
			return;
        }

		gun.loadedAmmo --;

		if (!gun.Automatic)
		{
			// Semi-automatic guns clear both queued triggers, so one click gives one shot.
			// Automatic guns keep the request and fire again after each recoil.
			triggerQueued = secondaryTriggerQueued = false;
		}

		Transform newProj = Instantiate(gun.Projectile) as Transform;
		DestroyTimer newDest = newProj.GetComponent<DestroyTimer>();
		if (newDest != null && gun.Range != 0)
		{
			// Lifetime = Range / MuzzleSpeed. Range 10 and speed 20 give 0.5 s.
			newDest.Countdown = gun.Range / gun.MuzzleSpeed;
		}


		Vector2 deltaPos = AimPoint - new Vector2(firePoint.position.x, firePoint.position.y);
		Vector2 pushForce = deltaPos.normalized*gun.MuzzleSpeed;
		
		newProj.position = firePoint.position;
		newProj.eulerAngles = firePoint.eulerAngles;

		if (newProj.GetComponent<Rigidbody2D>() != null)
		{
		    // Scaling by mass / fixedDeltaTime makes one step's force set the projectile's speed
		    // to MuzzleSpeed toward the aim point.
		    newProj.GetComponent<Rigidbody2D>().AddForce(pushForce*newProj.GetComponent<Rigidbody2D>().mass/Time.fixedDeltaTime);
		}

		if (gun.MuzzleFlashPrefab != null)
		{
			Transform fl = Instantiate(gun.MuzzleFlashPrefab) as Transform;

			fl.position = firePoint.position;
			fl.eulerAngles = firePoint.eulerAngles;
		
		}


		// Pushes the holder away from the aim point by Kickback, eased over Kicktime by iTween.
		Vector3 kickDelta =  (transform.position - (Vector3)AimPoint).normalized * gun.Kickback;

		iTween.MoveBy(gameObject, iTween.Hash("amount", kickDelta, "time", gun.Kicktime, "easetype", iTween.EaseType.easeOutBack));
	}

	private void ShowReloadBar()
	{
        if( ReloadBar == null)
        {
			return;
        }
        
		// The bar stays hidden for reloads shorter than 0.2 s.
		if (Disabled || state != WState.Reload || gunInfo.ReloadTime < 0.2f)
		{
			ReloadBar.GetComponent<Renderer>().enabled = false;
			return;
		}
		
		
       float timeLeft = gunInfo.ReloadTime - (Time.time - startReloadTime);
       // The bar's width equals the seconds left. ReloadTime 2 at 0.5 s in gives an x scale of
       // 1.5.
       ReloadBar.localScale = new Vector3(timeLeft, 0.5f, 1);
        
      
		ReloadBar.GetComponent<Renderer>().enabled = true;
	}		
		
		
}
