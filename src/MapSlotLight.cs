using UnityEngine;

public class MapSlotLight : CustomLabel {
	private StartFactory factoryScript;
	
	void Start () {
		GameObject jump = GameObject.Find("StartFactory");
		factoryScript = jump.GetComponent("StartFactory") as StartFactory;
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
