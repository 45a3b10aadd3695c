/*
 * Earth image shown only during map selection. SetEarthTexture swaps its picture to the one for a
 * given map type.
 */
using UnityEngine;

public class EarthIcon : CustomLabel {

	StartFactory factoryScript;
	public Texture[] earthTextures;
	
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
	
	public void SetEarthTexture(StartFactory.ChooseMapType type)
	{
		// The enum value is the array index, so earthTextures must hold one texture per map type
		// in enum order. A missing entry throws IndexOutOfRangeException.
		guiTexture.texture = earthTextures[(int)type];
	}
}
