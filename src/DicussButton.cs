/*
 * Button that exists only in the iPhone player of the non-lite build; elsewhere it destroys its
 * own object in Start. While the factory is in the Open or Achievement state it handles a
 * single-finger tap like the other buttons. The tap then passes a fixed URL to
 * Application.OpenURL.
 */
using UnityEngine;

public class DicussButton : CustomButtonTextures {

	private GUITexture gui;
	private StartFactory factoryScript;
	private bool touchBegan;
	// Use this for initialization
	void Start () {
		// Both conditions are needed for the button to survive. On any other platform, including
		// the editor, or in the lite build, it is removed.
		if( Application.platform == RuntimePlatform.IPhonePlayer && 
			IronSlaysMain.isLite == false)
		{
			GameObject factoryObject = GameObject.Find("StartFactory");
			factoryScript = factoryObject.GetComponent("StartFactory") as StartFactory;
			gui = (GUITexture)GetComponent(typeof(GUITexture));
			touchBegan = false;
		}
		else
		{
			Destroy(gameObject);
			// Destroy takes effect at the end of the frame. Disabling the script as well keeps
			// Update from running while factoryScript and gui are still null.
			enabled = false;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(factoryScript.GetFactoryState() == StartFactory.FactoryState.Achievement
			|| factoryScript.GetFactoryState() == StartFactory.FactoryState.Open)
		{
			ButtonEnabled(true);
			
			int count = Input.touchCount;
			
			// Only a lone finger is processed; with two or more, nothing changes this frame.
			if(count == 1)
			{
				for(int j = 0; j < count; j++)
				{
					Touch touch = Input.GetTouch(j);
					
					// A miss clears only the highlight. touchBegan is kept, so a press may slide
					// off and back and still fire.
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
		// Opening the URL hands control to the OS; nothing here changes factory state.
		Application.OpenURL("itms-apps://ax.itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?type=Purple+Software&id=YOUR_APP_STORE_ID");
	}
}
