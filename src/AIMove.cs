/*
 * Serializable data for one move: a weight, a time, a scan box, movement, jump and swing settings.
 */
using UnityEngine;

[System.Serializable]
public class AIMove {

	public float weight;
	public float time;

	public LayerMask ScanLayers; // Scan move 
	public Vector2 ScanStart, ScanEnd;
	public int Move;  
	public bool Jump; 
	public string Swing;
}
