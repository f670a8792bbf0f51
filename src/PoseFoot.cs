/*
 * Animates one foot each frame from the foot pose on the parent PoseController, offsetting it from
 * the local position captured in Start. FootNum spreads the two feet apart in static poses and
 * puts them half a stride out of phase while walking. The walk cycle measures time since
 * FootCycleStart, which the movement controller resets whenever it enters Walk. Position is
 * rebuilt from startPos every frame, so no drift builds up.
 */
using UnityEngine;

public class PoseFoot : MonoBehaviour
{
    public int FootNum;
    public float StrideWidth;
    public float StrideHeight;
    public float StrideTime;

    private Vector3 startPos;
    private PoseController poser;

	/// <summary>
	/// Captures the rest position that every pose offsets from.
	/// </summary>
	void Start ()
    {
        poser = gameObject.GetComponentInParent<PoseController>();
        startPos = transform.localPosition;
	}
	
	void Update ()
    {
        switch (poser.Feet)
        {
            // Spreads the feet symmetrically: foot 0 sits at x minus 0.175 and foot 1 at x plus
            // 0.175.
            case PoseController.FootPose.Idle:
                transform.localPosition = startPos
                                            - new Vector3(0.175f, 0.0f)
                                            + FootNum * new Vector3(0.35f, 0.0f);
                transform.localEulerAngles = new Vector3(0.0f, 0.0f);
                break;
            case PoseController.FootPose.Walking:
                // Cycle phase in [0,1); with StrideTime 1 and 0.3 s into the cycle, foot 0 is at
                // 0.3 and foot 1 at 0.8.
                float RAWfootPos = Mathf.Repeat(
                    Time.time - poser.FootCycleStart + 0.5f * FootNum * StrideTime,
                    StrideTime) / StrideTime;

                float footX;
                float footY = 0;
                // The first half slides the foot flat from plus half a stride to minus half a
                // stride. The second half swings it forward 1.3 times as wide, lifting linearly to
                // StrideHeight at phase 0.75 and back to the ground at 1.
                if (RAWfootPos <= 0.5f)
                {
                    //Back portion
                    transform.localEulerAngles = new Vector3(0, 0, 0);
                    footY = 0;
                    footX = 1.0f * (0.5f * StrideWidth - 2f * RAWfootPos * StrideWidth);
                }
                else
                {
                    //Forward portion
                    footX = 1.3f * (-0.5f * StrideWidth + 2f * (RAWfootPos - 0.5f) * StrideWidth);
                    if (RAWfootPos <= 0.75f)
                    {
                        //Ground to max height portion
                        transform.localEulerAngles = new Vector3(0, 0, -25);
                        footY = ((RAWfootPos - 0.5f) * 4) * StrideHeight;
                    }
                    else
                    {
                        //Max height to ground portion
                        transform.localEulerAngles = new Vector3(0, 0, 10);
                        footY = ((1f - 4 * (RAWfootPos - 0.75f))) * StrideHeight;
                    }
                }
                transform.localPosition = new Vector3(startPos.x + footX, startPos.y + footY, startPos.z);
                break;
            case PoseController.FootPose.Jumping:
                transform.localPosition = startPos
                            - new Vector3(0.1f, 0.0f)
                            + FootNum * new Vector3(0.35f, 0.35f);
                transform.localEulerAngles = new Vector3(0, 0, -50);
                break;
            case PoseController.FootPose.Falling:
                transform.localPosition = startPos
                            - new Vector3(0.175f, 0.0f)
                            + FootNum * new Vector3(0.35f, 0.1f);
                transform.localEulerAngles = new Vector3(0, 0, -45);
                break;
            case PoseController.FootPose.StunStand:
                transform.localPosition = startPos
                            - new Vector3(0.175f, 0.0f)
                            + FootNum * new Vector3(0.35f, 0.0f);
                transform.localEulerAngles = new Vector3(0.0f, 0.0f);
                break;
            case PoseController.FootPose.StunFly:
                // Foot 0 is tilted 50 degrees and foot 1 is tilted 100 degrees.
                transform.localPosition = startPos
                            + new Vector3(0.1f, 0.1f)
                            + FootNum * new Vector3(0.25f, 0.35f);
                transform.localEulerAngles = new Vector3(0, 0, 50)
                            + FootNum * new Vector3(0, 0, 50);
                break;
            case PoseController.FootPose.Prone:
                // Lays the feet down: foot 1 sits 0.85 left of foot 0 and is rotated 50 degrees
                // instead of 90.
                transform.localPosition = startPos
                            + new Vector3(0.760f - 0.85f * FootNum, 0.215f - 0.030f * FootNum);
                transform.localEulerAngles = new Vector3(0, 0, 90 - 40 * FootNum);
                break;
        }
    }
}
