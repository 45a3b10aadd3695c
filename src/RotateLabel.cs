using UnityEngine;

/// <summary>
/// Hint that the robot on the stage can be turned; shown on the part pages until the first turn.
/// </summary>
public class RotateLabel : MonoBehaviour
{
	private StartFactory factoryScript;
	private bool shown = true;
	
	void Start()
	{
		factoryScript = GameObject.Find("StartFactory").GetComponent("StartFactory") as StartFactory;
	}
	
	void Update()
	{
		guiTexture.enabled = shown && factoryScript.GetFactoryState() == StartFactory.FactoryState.ChooseRobot;
	}
	
	public void SetShown(bool shown)
	{
		this.shown = shown;
	}
}
