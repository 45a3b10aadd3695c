using UnityEngine;

/// <summary>
/// The real-money price of an item-mall part.
/// </summary>
public class USDLabel : MonoBehaviour
{
	public void setEnable(bool enabled)
	{
		guiText.enabled = enabled;
	}
	
	public void setLabel(string price)
	{
		guiText.text = "US$" + price;
	}
}
