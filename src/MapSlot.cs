/*
 * Label visible only in the ChooseMap factory state, optionally shrunk once in Awake.
 */
using UnityEngine;

public class MapSlot : CustomLabel {
	public float resizePercent = 0f;
	private StartFactory factoryScript;
	
	void Awake() {
		Rect orgInset = guiTexture.pixelInset;
		// Scales the inset by resizePercent while keeping its left and top edges; 50% turns (0, 0,
		// 200, 100) into (0, 50, 100, 50).
		if (resizePercent > 0) {
			guiTexture.pixelInset = new Rect(
				orgInset.x, orgInset.y + orgInset.height - (float)(orgInset.height * resizePercent / 100d),
				(float)(orgInset.width * resizePercent / 100d), (float)(orgInset.height * resizePercent / 100d));
		}
	}
	
	void Start() {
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
