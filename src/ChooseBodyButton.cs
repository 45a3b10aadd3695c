/*
 * Body tab button, visible only while robot selection is on the Body sub-state; a tap calls
 * SetChooseRobotState with Body. Update checks StartFactory each frame and highlights the button
 * while a single finger is on it. It fires on release only if the press also began on the button.
 * OnMouseDown fires at once on a mouse press.
 */
using UnityEngine;

public class ChooseBodyButton : CustomButtonTextures {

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
			ButtonEnabled(true);
			
			int count = Input.touchCount;
			
			// Exactly one touch is required, so the loop runs once and the break after a hit only
			// leaves it early.
			if(count == 1)
			{
				for(int j = 0; j < count; j++)
				{
					Touch touch = Input.GetTouch(j);
					// On a miss touchBegan is reset, so a press that slides off the button and
					// comes back will not fire on release.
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
						//Miss + no finger touch
						touchBegan = false;
						Touched(false);
					}
				}
			}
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
		PlaySound();
		// StartFactory holds the sub-state shared by all selection widgets. Each widget reads it
		// in its own Update, so the change shows on the next frame.
		factoryScript.SetChooseRobotState(StartFactory.ChooseRobotState.Body);
	}
}
