/*
 * Plays the MeleeSwing whose Name matches the current foot pose, looping it through a Swinger on
 * this transform, and cancels the swing when no swing matches. On each physics step, a running
 * match is advanced; after a pose change, the matching swing is restarted from its first motion.
 */
using UnityEngine;
using System.Collections.Generic;

public class PoseSwing : MonoBehaviour
{
    public List<MeleeSwing> swings;

    private Swinger swinger;
    private PoseController poser;

    void Start()
    {
        poser = gameObject.GetComponentInParent<PoseController>();
        swinger = new Swinger(transform);
    }

    void FixedUpdate()
    {
        string currentSwing = swinger.CurrentSwingName();
        string poseName = poser.Feet.ToString();
        MeleeSwing s = swings.Find(s2 => s2.Name == poseName);

        if (currentSwing == poseName)
        {
            swinger.UpdateSwingTarget();
        }
        else
        {
            if (s == null)
                swinger.CancelSwing();
            else
                swinger.Swing(s, true);
        }
    }
}
