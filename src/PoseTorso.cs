/*
 * Bobs and tilts a torso each frame according to the parent PoseController's foot pose, offset
 * from the local position captured in Start. Idle and walking use a triangle-wave bounce timed
 * from FootCycleStart; the other poses hold fixed offsets and angles.
 */
using UnityEngine;

public class PoseTorso : MonoBehaviour
{
    public float IdleBounceTime;
    public float WalkingBounceTime;
    public float IdleBounceHeight;
    public float WalkingBounceHeight;

    private Vector3 startPos;
    private PoseController poser;

	void Start ()
    {
        poser = gameObject.GetComponentInParent<PoseController>();
        startPos = transform.localPosition;
	}
	
	void Update ()
    {
        switch (poser.Feet)
        {
            case PoseController.FootPose.Idle:
                // Phase in [0,1); the offset falls from half the height to 0 at mid-cycle and
                // climbs back, so IdleBounceHeight 0.1 moves between +0.05 and 0. FootCycleStart
                // is only reset on entering Walk, so the idle bounce continues from the last walk
                // start.
                float BOUNCEtime = Mathf.Repeat(Time.time - poser.FootCycleStart, IdleBounceTime) / IdleBounceTime;

                float diffy = 0;
                if (BOUNCEtime <= 0.5f)
                {
                    diffy = (0.5f * IdleBounceHeight - BOUNCEtime * IdleBounceHeight);
                }
                else
                {
                    diffy = (-0.5f * IdleBounceHeight + BOUNCEtime * IdleBounceHeight);
                }

                transform.localPosition = new Vector3(startPos.x, startPos.y + diffy, startPos.z);
                transform.localEulerAngles = new Vector3(0, 0, 0);
                break;
            case PoseController.FootPose.Walking:
                BOUNCEtime = Mathf.Repeat(Time.time - poser.FootCycleStart, WalkingBounceTime) / WalkingBounceTime;

                diffy = 0;
                if (BOUNCEtime <= 0.5f)
                {
                    diffy = (0.5f * WalkingBounceHeight - BOUNCEtime * WalkingBounceHeight);
                }
                else
                {
                    diffy = (-0.5f * WalkingBounceHeight + BOUNCEtime * WalkingBounceHeight);
                }

                // Walking adds a 0.05 shift in local x and a -3 degree rotation.
                transform.localPosition = new Vector3(startPos.x + 0.05f, startPos.y + diffy, startPos.z);
                transform.localEulerAngles = new Vector3(0, 0, -3);
                break;
            case PoseController.FootPose.Jumping:
                transform.localPosition = startPos;
                transform.localEulerAngles = new Vector3(0, 0, 0);
                break;
            case PoseController.FootPose.Falling:
                transform.localPosition = startPos;
                transform.localEulerAngles = new Vector3(0, 0, 0);
                break;
            case PoseController.FootPose.StunFly:
                transform.localPosition = startPos;
                transform.localEulerAngles = new Vector3(0, 0, 10);
                break;
            case PoseController.FootPose.StunStand:
                transform.localPosition = startPos;
                transform.localEulerAngles = new Vector3(0, 0, -20);
                break;
            case PoseController.FootPose.Prone:
                // Prone lowers the torso and rotates it 90 degrees to match the lying feet.
                transform.localPosition = startPos
                            + new Vector3(-0.075f, -0.20f);
                transform.localEulerAngles = new Vector3(0, 0, 90);
                break;
        }
	}
}
