using UnityEngine;

/// <summary>
/// A piece of the loading screen, hidden until a level load begins.
/// </summary>
public class Loading : MonoBehaviour
{
	void Awake()
	{
		guiTexture.enabled = false;
	}
	
	public void SetDisplay(bool display)
	{
		guiTexture.enabled = display;
	}
}
