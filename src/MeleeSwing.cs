/*
 * Serializable data for a named melee swing: an ordered list of timed motions, each interpolating
 * a position and an angle.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public struct Motion
{
    public float time;
    public bool hits;
    public Vector2 startPos;
    public Vector2 endPos;
    public float startAngle;
    public float endAngle;
}

[System.Serializable]
public class MeleeSwing
{
    public string Name;

    public List<Motion> Motions;
}
