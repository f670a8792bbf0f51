/*
 * Serializable records tying a status name to control executors or to an end time.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public struct StatusController
{
    public string StatusName;
    public List<AbstractControlExecutor> Executors;
}

[System.Serializable]
public struct StatusImpact
{
    public string StatusName;
    public float UntilTime;
}
