/*
 * Background for robot selection. A title instance shows on every sub-state, while other instances
 * hide on the Body sub-state.
 */
using UnityEngine;

public class ChooseRobotBg : CustomLabel {

	/// <summary>
	/// Set in the inspector. When true, the background stays visible on the Body sub-state too.
	/// </summary>
	public bool isTitle;
	
	StartFactory factoryScript;
	
	// Use this for initialization
	void Start () {
		GameObject factoryObject = GameObject.Find("StartFactory");
		factoryScript = factoryObject.GetComponent("StartFactory") as StartFactory;
	}
	
	// Update is called once per frame
	void Update () {
		if(factoryScript.GetFactoryState() == StartFactory.FactoryState.ChooseRobot)
		{
			// Example: with isTitle false and the sub-state Body, this is false and the label is
			// hidden.
			if(isTitle || factoryScript.GetChooseRobotState() != StartFactory.ChooseRobotState.Body)
			{
				LabelEnabled(true);
			}
			else
			{
				LabelEnabled(false);
			}
		}
		else
		{
			LabelEnabled(false);
		}
	}
}
