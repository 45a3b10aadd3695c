using UnityEngine;

/// <summary>
/// The banner of an achievement just unlocked: its icon and description, removed after
/// displayTime seconds.
/// </summary>
public class DisplayBoard : MonoBehaviour
{
	public GUITexture descLabel;
	public float displayTime = 3f;
	
	private float endTime;
	
	void Update()
	{
		if (Time.time >= endTime) {
			Destroy(gameObject);
		}
	}
	
	public void SetAchItem(Texture icon, Texture desc)
	{
		guiTexture.texture = icon;
		descLabel.texture = desc;
		endTime = Time.time + displayTime;
	}
}
