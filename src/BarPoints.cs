using UnityEngine;

/// <summary>
/// A stat bar: lights the first n of its points.
/// </summary>
public class BarPoints : MonoBehaviour
{
	public GUITexture[] points;
	
	public void SetMagnitude(int magnitude)
	{
		for (int i = 0; i < points.Length; ++i) {
			points[i].enabled = (i < magnitude);
		}
	}
}
