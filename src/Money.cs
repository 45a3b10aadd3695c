/*
 * Switches all child GUITextures by factory state. Plain money labels show during ChooseRobot.
 * Cost labels are never turned on here; they are hidden when the robot choice is Undefined or the
 * state changes.
 */
using UnityEngine;

public class Money : MonoBehaviour {
	public bool isCost = false;
	
	private StartFactory factoryScript;
	private GUITexture[] childGUITextures;
	
	void Awake() {
	}
	
	// Use this for initialization
	void Start () {
		GameObject factoryObject = GameObject.Find("StartFactory");
		factoryScript = factoryObject.GetComponent("StartFactory") as StartFactory;
		childGUITextures = GetComponentsInChildren<GUITexture>();
	}
	
	// Update is called once per frame
	void Update () {
		if (factoryScript.GetFactoryState() == StartFactory.FactoryState.ChooseRobot)
		{
			if (!isCost)
			{
				LabelEnabled(true);
			}
			else if (factoryScript.GetChooseRobotState() == StartFactory.ChooseRobotState.Undefined)
			{
				LabelEnabled(false);
			}
		}
		else
		{
			LabelEnabled(false);
		}
	}
	
	public void LabelEnabled(bool enabled) {
		foreach (GUITexture gui in childGUITextures)
		{
			// Writes only on a change, leaving textures that already match untouched.
			if (gui.enabled != enabled)
			{
				gui.enabled = enabled;
			}
		}
	}
}
