using UnityEngine;

public class AchievementCost : MonoBehaviour
{
	public void DisableIcon() {}
	
	public void UpdateAch(Texture icon, Texture desc) {}
}
