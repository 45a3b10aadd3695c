using UnityEngine;

/// <summary>
/// Map-screen decoration, visible only in the ChooseMap state.
/// </summary>
public class EarthLight : CustomLabel {

	StartFactory factoryScript;
	
	// Use this for initialization
	void Start () {
		GameObject factoryObject = GameObject.Find("StartFactory");
		factoryScript = factoryObject.GetComponent("StartFactory") as StartFactory;
	}
	
	// Update is called once per frame
	void Update () {
		if(factoryScript.GetFactoryState() == StartFactory.FactoryState.ChooseMap)
		{
			LabelEnabled(true);
		}
		else
		{
			LabelEnabled(false);
		}
	}
}
