using UnityEngine;

/// <summary>
/// Shows, for a part locked behind an achievement, that achievement's icon and description.
/// </summary>
public class AchievementCost : MonoBehaviour
{
	public GUITexture descLabel;
	
	public void DisableIcon()
	{
		guiTexture.enabled = false;
		descLabel.enabled = false;
	}
	
	public void UpdateAch(Texture icon, Texture desc)
	{
		guiTexture.texture = icon;
		descLabel.texture = desc;
		guiTexture.enabled = true;
		descLabel.enabled = true;
	}
}
