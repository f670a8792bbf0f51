using UnityEngine;

public class DirectMoveExecutor : AbstractControlExecutor 
{
	
	public override bool ExecuteControls(BasicMoveController mctrl, Vector2 movePoint, GunSubController gsub, Transform GunTransform,
															Vector2 aimPoint, bool trig, bool secondaryTrig )
	{

			// From InputExecutor this is the key direction, each axis -1, 0 or 1, so the target is
			// that far from where the holder stands.
			mctrl.TargetPoint = (Vector2)mctrl.transform.position + movePoint;
			return true; 

	}
}
