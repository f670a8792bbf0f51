/*
 * Ignores the move and aim points it is given and substitutes random directions instead. A new
 * move direction is drawn every 0.4 s and a new aim direction every 0.3 s. The holder steers
 * toward a point 10 units away and aims at a point 4 units away, at 60% of its walking speed.
 * Trigger flags pass through unchanged.
 */
using UnityEngine;

public class ConfusedExecutor : AbstractControlExecutor
{

    private float nextMoveSwitch;
    private Vector2 moveDir;

    private float nextAimSwitch;
    private Vector2 aimPoint;

    private static float MoveInterval = 0.4f;
    private static float AimInterval = 0.3f;

    GameController gc;
	
	void Start () 
	{
    		GameObject gameController = GameObject.Find("GameController");
    		gc = gameController.GetComponent<GameController>();
	}

	public override bool ExecuteControls(BasicMoveController mctrl, Vector2 movePoint, GunSubController gsub, Transform GunTransform, Vector2 aimPoint, bool trig, bool secondaryTrig)
	{

        // Both switch times start at 0, so the first call always draws fresh directions.
        if (nextMoveSwitch <= Time.fixedTime)
        {
            ChangeMove();
            
        }

        if (nextAimSwitch <= Time.fixedTime)
        {
            ChangeAim();
        }
       
      PlayerStatus plstat = GetComponent<PlayerStatus>();
		MonsterStatus mstat = GetComponent<MonsterStatus>();
		// PlayerStatus takes precedence over MonsterStatus. With neither present, the walk speed
		// is left as it is.
		if (plstat != null)
		{
			mctrl.WalkSpeed = 0.6f*plstat.WalkingSpeed;
		} else if (mstat != null)
		{
			mctrl.WalkSpeed = 0.6f*mstat.WalkingSpeed;
		}


		 mctrl.TargetPoint = (Vector2)transform.position + moveDir.normalized*10;
	     // The gun controller must not be null here, unlike the optional checks used elsewhere.
	     gsub.AimPoint = (Vector2)transform.position + this.aimPoint.normalized*4;


		if (trig)
		{
			gsub.PullTrigger();
		}

		if (secondaryTrig)
		{
			gsub.PullSecondaryTrigger();
		}

		return true;
	}


    private void ChangeMove()
    {
        nextMoveSwitch = Time.fixedTime + MoveInterval;
        // Each component lies in [-1, 1) and is normalized when used, so only the direction
        // matters.
        moveDir = new Vector2( ((float)gc.rand.NextDouble())*2-1, ((float)gc.rand.NextDouble())*2-1 );
    }

    private void ChangeAim()
    {
        nextAimSwitch = Time.fixedTime + AimInterval;
        aimPoint = new Vector2( ((float)gc.rand.NextDouble())*2-1, ((float)gc.rand.NextDouble())*2-1 );
    }
}
