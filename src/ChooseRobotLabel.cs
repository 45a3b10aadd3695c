using UnityEngine;

/// <summary>
/// Shown for every ChooseRobot page; hidden in all other factory states.
/// </summary>
public class ChooseRobotLabel : CustomLabel {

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
			LabelEnabled(true);
		}
		else
		{
			LabelEnabled(false);
		}
	}
}
