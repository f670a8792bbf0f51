using UnityEngine;

//Utility for posing object, used by Torso, foot, hand scripts
public class PoseController : MonoBehaviour
{
    /// <summary>
    /// Set by the movement controller; foot, torso and swing scripts each pick their pose from it.
    /// </summary>
    public enum FootPose
    {
        Idle,
        Walking,
        Jumping,
        Falling,
        StunFly,
        StunStand,
        Prone
    }

    public enum HandPose
    {
        Idle,
        Walking,
        Falling,
        Weilding
    }

    /// <summary>
    /// Time a walk started, the phase origin for the foot and torso cycles.
    /// </summary>
    public float FootCycleStart;
    public FootPose Feet;
    public HandPose ForeHand;
    public HandPose BackHand;

}
