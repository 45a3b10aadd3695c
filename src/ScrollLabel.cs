using UnityEngine;

/// <summary>
/// Hint that the part list and the map list scroll; shown there until the first scroll.
/// </summary>
public class ScrollLabel : MonoBehaviour
{
	private StartFactory factoryScript;
	private bool shown = true;
	
	void Start()
	{
		factoryScript = GameObject.Find("StartFactory").GetComponent("StartFactory") as StartFactory;
	}
	
	void Update()
	{
		StartFactory.FactoryState state = factoryScript.GetFactoryState();
		guiTexture.enabled = shown && ((state == StartFactory.FactoryState.ChooseRobot && factoryScript.GetChooseRobotState() != StartFactory.ChooseRobotState.Undefined) || state == StartFactory.FactoryState.ChooseMap);
	}
	
	public void SetShown(bool shown)
	{
		this.shown = shown;
	}
}
