using UnityEngine;

/// <summary>
/// Scaling of the GUI drawn for 1280x720.
/// </summary>
public class GUIConfig
{
	public static float scalingX = 1f;
	public static float scalingY = 1f;

	public static void GetGUIConfig()
	{
		scalingX = Screen.width / 1280f;
		scalingY = Screen.height / 720f;
	}
}
