using UnityEngine;

/// <summary>
/// The factory screens are laid out on a 960 x 640 canvas; the ratio turns design pixels into
/// screen pixels.
/// </summary>
public static class AdjustScreen
{
	public static float GetGUIRatio()
	{
		return Screen.width / 960f;
	}
}
