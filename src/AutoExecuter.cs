/*
 * Each physics step, runs the attached executor with zero move and aim points and no triggers, so
 * the executor has to produce every action itself. Before that, it copies the monster's walking
 * speed onto the move controller when a MonsterStatus is present.
 */
using UnityEngine;

[System.Serializable]
public class AutoExecuter : MonoBehaviour 
{
	public AbstractControlExecutor Executor;
	BasicMoveController move;
	GunSubController gunsub;
    MonsterStatus mstat;

	public Transform GunTransform;
    public GunSubController forcedGunSub;
  

	void Start () 
	{
        mstat = gameObject.GetComponent<MonsterStatus>();
		move = gameObject.GetComponent<BasicMoveController>();

		if (GunTransform != null)
		{

             if (forcedGunSub == null)
             {
    			// Without a forced controller, the gun controller is looked up on the parent of
    			// the gun transform. Without a gun transform, gunsub stays null.
    			gunsub = GunTransform.parent.gameObject.GetComponent<GunSubController>();
             } else {
                gunsub = forcedGunSub;
             }

		}
	}
	
	void FixedUpdate()
	{
        if (mstat != null)
        {
            move.WalkSpeed = mstat.WalkingSpeed;
		}

		Executor.ExecuteControls(move, Vector2.zero, gunsub, GunTransform, Vector2.zero, false, false);
	}

}
