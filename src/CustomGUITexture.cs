using UnityEngine;

/// <summary>
/// Keeps a GUITexture's inset in design pixels and scales it to the screen.
/// </summary>
public class CustomGUITexture : MonoBehaviour
{
	private Rect defaultInset;
	
	public void SetDefaultInset(Rect inset)
	{
		defaultInset = inset;
	}
	
	public void Resize()
	{
		float ratio = AdjustScreen.GetGUIRatio();
		guiTexture.pixelInset = new Rect(defaultInset.x * ratio, defaultInset.y * ratio, defaultInset.width * ratio, defaultInset.height * ratio);
	}
}
