/*
 * Keeps a list of named statuses with expiry times. Each call runs the executor group of every
 * controller whose status is active, in list order, and then the defaults. The first group in
 * which any executor returns true ends the call.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;


public class StatusControlRouter : AbstractControlExecutor 
{
	public List<StatusController> StatusControllers ;
	public List<AbstractControlExecutor> DefaultExecutors;

	public override bool ExecuteControls(BasicMoveController mctrl, Vector2 movePoint, GunSubController gsub, Transform GunTransform,
															Vector2 aimPoint, bool trig, bool secondaryTrig)
	{
		bool result = false;

		// A status is active while UntilTime >= fixedTime. Expired entries stay in the list.
		var activeStatuses = StatusEffects.Where(s => s.UntilTime >= Time.fixedTime).Select(e => e.StatusName);
		var activeControllers = StatusControllers.Where(c => activeStatuses.Contains(c.StatusName));

		var priorityOrder = activeControllers.Select(c => c.Executors).Concat(new [] {DefaultExecutors});

		foreach(var executors in priorityOrder)
		{

			foreach(AbstractControlExecutor executor in executors)
			{
				// Every executor in a group runs even after one returns true; only the later
				// groups are skipped.
				if (executor.ExecuteControls(mctrl, movePoint, gsub, GunTransform, aimPoint, trig, secondaryTrig))
				{

					result = true;
				}
			}

			if (result)
			{
				return true;
			}

		}

		return result;

	}

	public List<StatusImpact> StatusEffects = new List<StatusImpact>();

	public void AddStatus(string name, float duration)
	{
		Debug.Log(gameObject.name + " Adding Status " + name + " for " + duration);
		// Re-adding a status replaces it rather than stacking. Adding it for 2 s at time 5 and
		// then for 1 s at time 6 leaves it active until 7.
		StatusEffects.RemoveAll(s => s.StatusName == name);

		StatusEffects.Add(new StatusImpact{
			StatusName = name,
			UntilTime =  (Time.fixedTime + duration)
		});
	}

}
