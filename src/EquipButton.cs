/*
 * Equip button for the selected part, active while a part tab other than Body is open. Each frame
 * Update picks one of three looks from StartFactory. It shows a tappable button when
 * IsDifferentSelection and IsEnabled both hold. It shows the equippedTexture without touch
 * handling when IsDifferentSelection is false or IsAchItem is non-negative. Otherwise it is
 * hidden. A tap reaches SetEquipId only after PerformAction checks the state again.
 */
using UnityEngine;

public class EquipButton : CustomButtonTextures {

	public Texture equippedTexture;
	StartFactory factoryScript;
	private GUITexture gui;
	private bool touchBegan;
	
	// Use this for initialization
	void Start () {
		GameObject factoryObject = GameObject.Find("StartFactory");
		factoryScript = factoryObject.GetComponent("StartFactory") as StartFactory;
		gui = (GUITexture)GetComponent(typeof(GUITexture));
		touchBegan = false;
	}
	
	// Update is called once per frame
	void Update () {
		if(factoryScript.GetFactoryState() == StartFactory.FactoryState.ChooseRobot
			&& factoryScript.GetChooseRobotState() != StartFactory.ChooseRobotState.Body)
		{
			if(factoryScript.IsDifferentSelection())
			{
				// Cleared every frame first, so the highlight shows only while a finger is on the
				// button this frame.
				Touched(false);
				if(factoryScript.IsEnabled(factoryScript.GetCurSelectionId()))
				{
					ButtonEnabled(true);
					
					int count = Input.touchCount;
					
					// Single-finger input only; the break after a hit leaves the one-pass loop.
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
									Touched(true);
									break;
									//Finger is moving
									case TouchPhase.Moved:
									Touched(true);
									break;
									//Finger is stationary
									case TouchPhase.Stationary:
									Touched(true);
									break;
									//Finger ended touch
									case TouchPhase.Ended:
									if(touchBegan)
										PerformAction();		
									touchBegan = false;
									Touched(false);
									break;
									//Finger is cancelled
									default:
									touchBegan = false;
									Touched(false);
									break;
								}
								break;
							}
							else
							{
								Touched(false);
							}
						}
					}
				}
				else if(factoryScript.IsAchItem(factoryScript.GetCurSelectionId()) >= 0)
				{
					// A non-negative IsAchItem result enables the button and shows the equipped
					// texture. No touch is read in this branch, so it cannot be tapped here.
					ButtonEnabled(true);
					guiTexture.texture = equippedTexture;
				}
				else
				{
					ButtonEnabled(false);
					Touched(false);	
				}
			}
			else
			{
				// When IsDifferentSelection is false, only the equipped texture is shown and
				// touches are not read.
				ButtonEnabled(true);
				guiTexture.texture = equippedTexture;
			}
		}
		else
		{
			ButtonEnabled(false);
			Touched(false);
		}
	}
	
	void OnMouseDown()
	{
		// Mouse clicks skip Update's checks, so this test and those in PerformAction stand in for
		// them.
		if(factoryScript.IsDifferentSelection()){
			PerformAction();
		}else{
			Debug.Log("no action");
		}
		
	}
	
	private void PerformAction()
	{	
		// State and IsEnabled are checked again because OnMouseDown calls this directly. A click
		// on a disabled selection does nothing, not even the sound.
		if( factoryScript.GetFactoryState() == StartFactory.FactoryState.ChooseRobot &&
			factoryScript.GetChooseRobotState() != StartFactory.ChooseRobotState.Body &&
			factoryScript.IsEnabled(factoryScript.GetCurSelectionId())
		)
		{	
			PlaySound();			
			factoryScript.SetEquipId();
		}
	}
}
