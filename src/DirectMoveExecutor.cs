using UnityEngine;

public class DirectMoveExecutor : AbstractControlExecutor 
{
	
	public override bool ExecuteControls(BasicMoveController mctrl, Vector2 movePoint, GunSubController gsub, Transform GunTransform,
															Vector2 aimPoint, bool trig, bool secondaryTrig )
	{

			// From InputExecutor this is the key direction, each axis -1, 0 or 1.
			mctrl.TargetPoint = movePoint;
			return true; 

	}
}
