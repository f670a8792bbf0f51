/*
 * Base class for components that apply move, aim and trigger input to controllers and return a
 * bool; StatusControlRouter stops at the first group that returns true.
 */
using UnityEngine;

public abstract class AbstractControlExecutor : MonoBehaviour 
{
	public abstract bool ExecuteControls (BasicMoveController mctrl, Vector2 movePoint, GunSubController gsub, Transform GunTransform,
															Vector2 aimPoint, bool trig, bool secondaryTrig );

}
