using UnityEngine;

/// <summary>
/// Small map data of the current road.
/// </summary>
public class SmallMapPosition
{
	// Highest waypoint of the road.
	public static float highestPointY;
}
