/*
 * Marker shown only during map selection. SetPos moves it to the inspector-set position for a map
 * type by rebuilding the default inset of its CustomGUITexture.
 */
using UnityEngine;

public class EarthPoint : CustomLabel {

	StartFactory factoryScript;
	public Vector2[] pos;
	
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
	
	public void SetPos(StartFactory.ChooseMapType type)
	{
		int n = (int)type;
		// Same as n < pos.Length. Map types without an entry leave the marker where it is.
		if(n <= pos.Length-1)
		{
			// The y value puts the texture's top edge pos.y pixels below the anchor. Example: pos
			// (100, 50) with a 32-pixel-high texture gives a bottom edge of -82 and a top of -50.
			Rect inset = new Rect(pos[n].x, 
									  pos[n].y*-1-guiTexture.texture.height,
									  guiTexture.texture.width,
									  guiTexture.texture.height);
			
			CustomGUITexture customGUITexture = GetComponent("CustomGUITexture") as CustomGUITexture;
			customGUITexture.SetDefaultInset(inset);
			customGUITexture.Resize();
		}
	}
}
