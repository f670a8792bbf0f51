/*
 * Copies the aim point straight to the gun controller and pulls whichever triggers are set. It
 * leaves movement alone and always reports the call as handled.
 */
using UnityEngine;

public class DirectGunExecutor : AbstractControlExecutor
{
	
	public override bool ExecuteControls(BasicMoveController mctrl, Vector2 movePoint, GunSubController gsub, Transform GunTransform,
															Vector2 aimPoint, bool trig, bool secondaryTrig)
	{
	    gsub.AimPoint = aimPoint;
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
}
