/*
 * Core tab button, drawn during the Body sub-state but usable only when StartFactory reports at
 * least three slots; a tap switches the sub-state to Core. Here Touched marks availability rather
 * than press state. Taps are tracked through touchBegan alone.
 */
using UnityEngine;

public class ChooseCoreButton : CustomButtonTextures {

	private GUITexture	gui;
	private bool		touchBegan;
	private StartFactory 	factoryScript;
	
	// Use this for initialization
	void Start () {
		GameObject factoryObject = GameObject.Find("StartFactory");
		factoryScript = factoryObject.GetComponent("StartFactory") as StartFactory;
		gui = (GUITexture)GetComponent(typeof(GUITexture));
		touchBegan = false;
	}
	
	// Update is called once per frame
	void Update () {
		if(factoryScript.GetFactoryState() == StartFactory.FactoryState.ChooseRobot && factoryScript.GetChooseRobotState() == StartFactory.ChooseRobotState.Body)
		{
			// Touched works as an availability flag, not a press highlight. It is true whenever
			// the slot count is 3 or more, false otherwise, and the touch phases below never
			// change it. Example: with 2 slots Core is locked, while SubWeaponA (1) and SubWeaponB
			// (2) are usable.
			if(factoryScript.GetSlotCount() >= 3)
			{
				Touched(true);
				
				int count = Input.touchCount;
				
				if(count == 1)
				{
					for(int j = 0; j < count; j++)
					{
						Touch touch = Input.GetTouch(j);
						if(gui.HitTest(touch.position, Camera.main))
						{
							//Hit + finger touching nothing
							switch(touch.phase)
							{
								//Finger begins touch
								case TouchPhase.Began:
								touchBegan = true;
								break;
								//Finger is moving
								case TouchPhase.Moved:
								break;
								//Finger is stationary
								case TouchPhase.Stationary:
								break;
								//Finger ended touch
								case TouchPhase.Ended:
								if(touchBegan)
									PerformAction();		
								touchBegan = false;
								break;
								//Finger is cancelled
								default:
								touchBegan = false;
								break;
							}
							break;
						}
						else
						{
							//Miss + no finger touch
							touchBegan = false;
						}
					}
				}
			}
			else
			{
				Touched(false);
			}
			
			// Enabled regardless of slot count, so a locked Core tab is still drawn.
			ButtonEnabled(true);
		}
		else
		{
			ButtonEnabled(false);
		}
	}
	
	void OnMouseDown()
	{
		PerformAction();
	}
	
	private void PerformAction()
	{
		// Checked again because OnMouseDown reaches here without Update's slot test. With fewer
		// than 3 slots a click does nothing, not even the sound.
		if(factoryScript.GetSlotCount() >= 3)
		{
			PlaySound();
			factoryScript.SetChooseRobotState(StartFactory.ChooseRobotState.Core);
		}
	}
}
