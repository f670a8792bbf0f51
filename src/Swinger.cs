/*
 * Plays MeleeSwing motions on a transform by linearly interpolating local position and z angle
 * over each motion's time, offset from the rest pose captured at construction. currIdx of -1 means
 * idle. Swing starts at motion 0, and UpdateSwingTarget, called each physics step, interpolates
 * and advances, then loops or cancels after the last motion. The first Collider2D under the target
 * is enabled, and the target enlarged, only during motions marked hits.
 */
using UnityEngine;

public class Swinger
{
    private Transform target;
    private Vector3 RestPosition;
    private Vector3 RestAngle;
    private MeleeSwing currSwing;
    private bool loopSwing;
    private int currIdx;
    private float switchTime;
    private Vector2 origScale;
    private Collider2D col;

    public Swinger(Transform tgt)
    {
        currIdx = -1;
        target = tgt;
        RestPosition = target.localPosition;
        RestAngle = target.localEulerAngles;
        origScale = target.localScale;
        col = tgt.GetComponentInChildren<Collider2D>();
    }

    public bool IsSwinging()
    {
        return currIdx != -1;
    }

    public string CurrentSwingName()
    {
        if (!IsSwinging())
            return string.Empty;
        return currSwing.Name;
    }
    public void UpdateSwingTarget()
    {
        if (currIdx == -1)
            return;

        col.enabled = currSwing.Motions[currIdx].hits;
        // Hitting motions grow the scale by 0.5 on x and y.
        target.localScale = origScale + (currSwing.Motions[currIdx].hits ? new Vector2(0.5f, 0.5f) : Vector2.zero);
        if (Time.fixedTime - switchTime >= currSwing.Motions[currIdx].time)
        {
            AdvanceMotion();
        }
        else /// Interpolate between positions
        {
            // Fraction of the motion elapsed; with time 0.2 and 0.05 s in, it is 0.25, a quarter
            // of the way from start to end. A motion with time 0 never reaches here, because any
            // elapsed time meets its limit.
            float tparam = (Time.fixedTime - switchTime) / currSwing.Motions[currIdx].time;
            target.localPosition = RestPosition + (Vector3)(currSwing.Motions[currIdx].startPos
                                    + tparam
                                        * (currSwing.Motions[currIdx].endPos - currSwing.Motions[currIdx].startPos));
            target.localEulerAngles = new Vector3(0.0f, 0.0f,
                                        (currSwing.Motions[currIdx].startAngle
                                                    + tparam
                                                        * (currSwing.Motions[currIdx].endAngle - currSwing.Motions[currIdx].startAngle)));
        }
    }

    /// <summary>
    /// After the last motion, either cancels or restarts at motion 0; otherwise steps to the next
    /// motion and snaps the target to that motion's start pose.
    /// </summary>
    void AdvanceMotion()
    {
        switchTime = Time.fixedTime;
        if (currIdx >= currSwing.Motions.Count - 1)
        {
            // loop - start back at 0
            if (!loopSwing)
            {
                CancelSwing();
            }
            else
            {
                currIdx = 0;
                switchTime = Time.fixedTime;
            }
        }
        else
        {
            currIdx++;

            target.localPosition = RestPosition + (Vector3)currSwing.Motions[currIdx].startPos;
            target.localEulerAngles = new Vector3(0, 0, currSwing.Motions[currIdx].startAngle);
        }
    }

    /// <summary>
    /// Resets to motion 0 without moving the target; the next UpdateSwingTarget applies the pose.
    /// </summary>
    public void Swing(MeleeSwing s, bool loop = false)
    {
        currIdx = 0;
        switchTime = Time.fixedTime;
        currSwing = s;
        loopSwing = loop;
    }

    /// <summary>
    /// Restores the rest pose and scale, and disables the collider.
    /// </summary>
    public void CancelSwing()
    {
        currIdx = -1;
        target.localPosition = RestPosition;
        target.localEulerAngles = RestAngle;
        target.localScale = origScale;
        col.enabled = false;
    }
}
