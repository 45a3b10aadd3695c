using UnityEngine;

/// <summary>
/// Shown only while the factory is in ChooseAutoAim; hidden in every other state.
/// </summary>
public class ChooseAutoAimTitle : CustomLabel {

	StartFactory factoryScript;
	
	// Use this for initialization
	void Start () {
		GameObject factoryObject = GameObject.Find("StartFactory");
		factoryScript = factoryObject.GetComponent("StartFactory") as StartFactory;
	}
	
	// Update is called once per frame
	void Update () {
		if(factoryScript.GetFactoryState() == StartFactory.FactoryState.ChooseAutoAim)
		{
			LabelEnabled(true);
		}
		else
		{
			LabelEnabled(false);
		}
	}
}
