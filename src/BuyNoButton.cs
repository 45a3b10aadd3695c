/*
 * Shows a button while the factory is in robot selection, on a part tab other than Body, and
 * waiting for buy confirmation. A tap plays its sound and sets the buy state to Undefined. Update
 * reads the shared StartFactory state each frame to decide visibility. It also follows one
 * finger's phases, so the action fires only when a finger lifts after pressing on the button.
 */
using UnityEngine;

public class BuyNoButton : CustomButtonTextures {

	private StartFactory factoryScript;
	private GUITexture gui;
	private bool touchBegan;
	
	// Use this for initialization
	void Start () {
		GameObject factoryObject = GameObject.Find("StartFactory");
		// Assumes an object named StartFactory exists in the scene; if it does not, Find returns
		// null and this line throws.
		factoryScript = factoryObject.GetComponent("StartFactory") as StartFactory;
		gui = (GUITexture)GetComponent(typeof(GUITexture));
		touchBegan = false;
	}
	
	// Update is called once per frame
	void Update () {
		if(factoryScript.GetFactoryState() == StartFactory.FactoryState.ChooseRobot &&
			factoryScript.GetChooseRobotState() != StartFactory.ChooseRobotState.Body &&
			factoryScript.GetBuyState() == StartFactory.BuyState.BuyConfirm )
		{
			ButtonEnabled(true);
			
			int count = Input.touchCount;
			
			// Only exactly one touch is handled. With two fingers down nothing changes this frame,
			// so touchBegan and the highlight keep their last values.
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
							// A miss does not clear touchBegan. A finger pressed on the button,
							// dragged off and lifted back on it still triggers.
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
						Touched(false);
					}
				}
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
		PerformAction();
	}
	
	private void PerformAction()
	{
		PlaySound();
		// Leaving BuyConfirm makes Update's condition false on the next frame, which hides and
		// unhighlights this button.
		factoryScript.SetBuyState(StartFactory.BuyState.Undefined);
	}
}
