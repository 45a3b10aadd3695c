/*
 * Shows its label only while the factory is in ChooseMap, and hides it in every other state.
 */
using UnityEngine;

public class MapSlotLight : CustomLabel {
	private StartFactory factoryScript;
	
	void Start () {
		GameObject factoryObject = GameObject.Find("StartFactory");
		factoryScript = factoryObject.GetComponent("StartFactory") as StartFactory;
	}
	
	void Update () {
		if (factoryScript.GetFactoryState() == StartFactory.FactoryState.ChooseMap)
		{
			LabelEnabled(true);
		}
		else
		{
			LabelEnabled(false);
		}
	}
}
