/*
 * Label shown only in the ChooseMap factory state, whose texture and placement are swapped by
 * SetEarthTexture.
 */
using UnityEngine;

public class MapLine : CustomLabel {
	public Texture[] lineTextures;
	public Vector2 linePos;
	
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
	
	public void SetEarthTexture(StartFactory.ChooseMapType type) {
		int no = (int)type;
		guiTexture.texture = lineTextures[no];
		
		// The enum value indexes lineTextures. The inset puts the texture's top edge at
		// -linePos.y, so linePos (10, 20) with a 100x40 texture gives (10, -60, 100, 40). That
		// inset then becomes CustomGUITexture's default before Resize.
		Rect inset = new Rect(linePos.x, (linePos.y + lineTextures[no].height) * -1, lineTextures[no].width, lineTextures[no].height);
		guiTexture.pixelInset = inset;
		
		CustomGUITexture resizeScript = GetComponent("CustomGUITexture") as CustomGUITexture;
		resizeScript.SetDefaultInset(inset);
		resizeScript.Resize ();
	}
}
