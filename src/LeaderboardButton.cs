/*
 * Button that opens the all-time total score leaderboard, or starts player sign-in when no player
 * is authenticated. It is active only in the Achievement and Open factory states. It exists only
 * on iPhone builds that are not the lite version; elsewhere it destroys itself in Start.
 */
using UnityEngine;

public class LeaderboardButton : CustomButtonTextures {
	private GUITexture gui;
	private StartFactory factoryScript;
	private bool touchBegan = false;
	
	void Start () {
		if (Application.platform == RuntimePlatform.IPhonePlayer && !IronSlaysMain.isLite)
		{
			GameObject factoryObject = GameObject.Find("StartFactory");
			factoryScript = factoryObject.GetComponent("StartFactory") as StartFactory;
			gui = GetComponent<GUITexture>();
			touchBegan = false;
		}
		else
		{
			Object.Destroy (gameObject);
			enabled = false;
		}
	}
	
	void Update () {
		if (factoryScript.GetFactoryState() == StartFactory.FactoryState.Achievement ||
			factoryScript.GetFactoryState() == StartFactory.FactoryState.Open)
		{
			ButtonEnabled(true);
			int count = Input.touchCount;
			// Only a single touch is handled; the action fires on release only if the touch began
			// on the button, so a finger dragged onto it does nothing.
			if(count == 1){
				for(int i=0; i<count; i++){
					Touch touch = Input.GetTouch(i);
					// タップした座標にオブジェクトがあるかどうか調べる
					if( gui.HitTest(touch.position, Camera.main) ) {
						switch(touch.phase) {
							case TouchPhase.Began:	// タッチ開始時
								touchBegan = true;
								Touched(true);
								break;
							
							case TouchPhase.Moved:          // ドラッグした時
							case TouchPhase.Stationary:     // タッチしているが指が止まった時
								Touched(true);
								break;
							
							case TouchPhase.Ended:          // タッチ終了時
								if (touchBegan) {
									PerformAction ();
								}
								touchBegan = false;
								Touched(false);
								break;
							
							default:
								touchBegan = false;
								Touched(false);
								break;
						}
						
						break;
					}
					
					// Reached only when the touch misses the button, clearing the pressed look.
					Touched(false);
				}
			}
		}
		else
		{
			ButtonEnabled(false);
			Touched(false);
		}
	}
	
	private void OnMouseDown()
	{
		PerformAction();
	}
	
	private void PerformAction()
	{
		PlaySound();
		if (!IronSlaysMain.isLite)
		{
			if (GameCenterBinding.isPlayerAuthenticated())
			{
				GameCenterBinding.showLeaderboardWithTimeScopeAndLeaderboard(GameCenterLeaderboardTimeScope.AllTime, "com.albelix.armorslays.totalscore");
			}
			else
			{
				GameCenterBinding.authenticateLocalPlayer();
			}
		}
	}
}
