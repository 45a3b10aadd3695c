using UnityEngine;

public static class AdjustScreen
{
	public static float GetGUIRatio() { return 1; }
}
