using UnityEngine;

/// <summary>
/// One slot of the achievements screen: the achievement's icon and description, and a mark when
/// it is achieved.
/// </summary>
public class AchDisplaySlot : MonoBehaviour
{
	public GUITexture descLabel;
	public GUITexture achievedMark;
	
	private StartFactory factoryScript;
	private bool achieved;
	
	void Update()
	{
		bool shown = GetFactory().GetFactoryState() == StartFactory.FactoryState.Achievement;
		guiTexture.enabled = shown;
		descLabel.enabled = shown;
		achievedMark.enabled = shown && achieved;
	}
	
	// Called by StartFactory as it enters the Achievement state, maybe before this slot's first frame.
	public void SetAchDisplay(int id)
	{
		RobotSelection.AchievementProperty property = GetFactory().GetAchievementProperty(id);
		guiTexture.texture = property.icon;
		descLabel.texture = property.desc;
		achieved = GetFactory().GetAchieved(id);
	}
	
	private StartFactory GetFactory()
	{
		if (!factoryScript) {
			factoryScript = GameObject.Find("StartFactory").GetComponent("StartFactory") as StartFactory;
		}
		return factoryScript;
	}
}
