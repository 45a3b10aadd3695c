using UnityEngine;

/// <summary>
/// Confirm button of the purchase dialog; buys the current selection, then clears the buy state.
/// </summary>
public class BuyYesButton : CustomButtonTextures {

	private StartFactory factoryScript;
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
		// Same visibility rule as the cancel button, plus CanBuy, so Yes stays hidden for items
		// that cannot be bought.
		if(factoryScript.GetFactoryState() == StartFactory.FactoryState.ChooseRobot &&
			factoryScript.GetChooseRobotState() != StartFactory.ChooseRobotState.Body &&
			factoryScript.GetBuyState() == StartFactory.BuyState.BuyConfirm && CanBuy())
		{
			ButtonEnabled(true);
			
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
							// Buys only when the release follows a Began on this button; a finger
							// dragged in from elsewhere never buys.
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
	
	/// <summary>
	/// The mouse path acts on press rather than on release.
	/// </summary>
	void OnMouseDown()
	{
		PerformAction();
	}
	
	private void PerformAction()
	{
		PlaySound();
		factoryScript.BuyItem();
		factoryScript.SetBuyState(StartFactory.BuyState.Undefined);
	}
	
	/// <summary>
	/// True only for ids that IsBuyItem or IsItemmallItem accepts; any other id hides the Yes
	/// button.
	/// </summary>
	private bool CanBuy()
	{
		int itemId = factoryScript.GetCurSelectionId();
		if(factoryScript.IsBuyItem(itemId) || factoryScript.IsItemmallItem(itemId))
		{
			return true;
		}
		else
		{
			return false;
		}
	}
}
