/*
 * Runs the pre-game garage scene as a state machine over FactoryState: an opening screen, a timed
 * camera move, robot part selection, map selection and loading the chosen level, with an
 * achievements view alongside. Update turns arrow keys and touch drags into list steps, stage
 * rotation, map paging or achievement paging, depending on the current state. Opening a part
 * category rebuilds selectionArray from the RobotSelection component. Each selection change then
 * runs through UpdateSelectionSlot and Display, which refresh the slot textures, spec icons, price
 * labels, stat bars and the 3D models attached to the robot. Purchases either spend money held by
 * IronSlaysMain or send a request to ItemMallManager, whose callbacks unlock the items later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StartFactory : MonoBehaviour {
	public GameObject[] playerPrefabs;

	public GameObject guiLogo;
	public GameObject guiBgScreen;

	/// <summary>
	/// Seconds PlayCamera waits before it starts the camera and stage animations, unless
	/// ignoreCamWaitTime is set.
	/// </summary>
	public float camWaitTime;
	/// <summary>
	/// Raised only while Start switches to FactoryState.Start after a game over, so the returning
	/// player skips the intro delay.
	/// </summary>
	bool ignoreCamWaitTime = false;
	/// <summary>
	/// Seconds PlayCamera waits after starting the animations before it switches to ChooseRobot.
	/// </summary>
	public float camPlayTime;

	/// <summary>
	/// Screen-space distance a vertical drag must cover before the part list or the map list moves
	/// one step.
	/// </summary>
	public float scrollLength;

	public GameObject robotSelection;
	/// <summary>
	/// Three slots filled by UpdateSelectionSlot: index 0 is the previous entry, 1 the current one
	/// and 2 the next.
	/// </summary>
	public GUITexture[] selectionSlots;
	public GUITexture selectionSubTitle;
	public GUITexture selectionSpecTitle1;
	public GUITexture[] selectionSpecIcon1;
	public GUITexture selectinoSpecTitle2;
	public GUITexture[] selectionSpecIcon2;
	/// <summary>
	/// Both values are given on a 0 to 255 scale and divided by 255 once in Awake, so 51 becomes
	/// 0.2 and 128 becomes about 0.502 for Color channels.
	/// </summary>
	public float dimColor = 51;
	public float brightColor = 128;

	/// <summary>
	/// Map preselected each time the factory enters ChooseMap.
	/// </summary>
	public ChooseMapType tmpMapType;
	/// <summary>
	/// Indexed by ChooseMapType values; UpdateMapSlot also wraps indexes around this array's
	/// length.
	/// </summary>
	public Texture[] mapTextures;
	public GUITexture[] mapSlots;
	public GUITexture earthIcon;
	public GUITexture earthPoint;
	public GUITexture mapLine;

	public Transform factoryStage;
	/// <summary>
	/// Rotation applied for each 5-unit step of horizontal drag in the rotate region.
	/// </summary>
	public float stageRotateAngle;
	/// <summary>
	/// Captured in Awake and restored whenever the part category is closed.
	/// </summary>
	Quaternion oriFactoryStageRotation;
	
	public AudioClip audioMap;
	public AudioClip audioGear;
	public AudioClip audioMovingCam;

	/// <summary>
	/// UpdateAchDisplaySlot writes the previous, current and next achievement ids into the first
	/// three entries, so it expects at least three slots.
	/// </summary>
	public GameObject[] achDisplaySlots;

	/// <summary>
	/// Instances currently shown on the stage. Each Load method destroys its old instance before
	/// creating a new one; the attachments are children of the player.
	/// </summary>
	private GameObject player;
	private GameObject booster;
	private GameObject mainWeapon;
	private GameObject sword;
	private GameObject subWeaponA;
	private GameObject subWeaponB;

	/// <summary>
	/// Last body prefab given to LoadPlayer, kept so that a call with null instantiates it again.
	/// </summary>
	private GameObject playerPrefab;

	public enum FactoryState {
		Undefined = 0,
		Open,
		Start,
		Achievement,
		MoveCam,
		ChooseRobot,
		ChooseMap,
		ChooseAutoAim,
		EnterGameLevel
	};
	private FactoryState factoryState;

	public enum ChooseRobotState {
		Undefined = 0,
		Body,
		Booster,
		MainWeapon,
		SubWeaponA,
		SubWeaponB,
		Core
	};
	/// <summary>
	/// Undefined means no category is open; the code tests "a category is open" with comparisons
	/// greater than Undefined.
	/// </summary>
	private ChooseRobotState chooseRobotState;

	public enum BuyState {
		Undefined = 0,
		BuyConfirm
	};
	/// <summary>
	/// Set from outside through SetBuyState; while it is BuyConfirm, Update ignores list scrolling
	/// by key and by touch.
	/// </summary>
	private BuyState buyState;

	/// <summary>
	/// Count is not a map; the wrap logic in SetNextMapType treats FrontLine as the last map.
	/// </summary>
	public enum ChooseMapType {
		Jungle = 0,
		SeaBase,
		FrontLine,
		Count
	};

	// Acquire type of in-game items.
	public enum AcquireType {
		Free = 0,
		Money,
		Achievement,
		Itemmall
	};
	
	GameObject mainCamera;
	GameObject movingStage;
	
	/// <summary>
	/// Position of the tracked finger when it was last used; moves are measured from here.
	/// </summary>
	Vector2 lastTouchPos;
	/// <summary>
	/// Finger id shared by every touch handler in Update; -1 means no finger is tracked and the
	/// next Began touch in a region takes over.
	/// </summary>
	int fingerId = -1;

	/// <summary>
	/// Index into selectionArray for the open category, or -1 when nothing is selected yet.
	/// </summary>
	private int curSelectionId;
	private RobotSelection selectScript;
	private ChooseMapType mapType;
	private BarPoints hpBarScript;
	private BarPoints spdBarScript;
	private BarPoints powBarScript;
	private USDLabel usdLabel;
	private DisplayNumbers costScript;
	private DisplayNumbers moneyScript;
	private AchievementCost achCostScript;
	private RotateLabel rotateScript;
	private ScrollLabel scrollScript;
	
	/// <summary>
	/// Runs before Start, which relies on the camera, the stage and the scaled colors set here.
	/// </summary>
	void Awake() {
		chooseRobotState = ChooseRobotState.Undefined;
		
		movingStage = GameObject.Find("Map_Factory_Stage");
		mainCamera = GameObject.Find("Main Camera");
		// Dividing here means Awake must run once per instance, or the colors would shrink again.
		dimColor /= 255;
		brightColor /= 255;
		oriFactoryStageRotation = factoryStage.rotation;
	}
	
	void Start() {
		// Keeps the selection object alive through Application.LoadLevel, so the choices survive
		// into the game level.
		DontDestroyOnLoad(robotSelection);
		selectScript = robotSelection.GetComponent("RobotSelection") as RobotSelection;

		GameObject goHpBarPoints = GameObject.Find("HpBarPoints");
		if (goHpBarPoints) {
			hpBarScript = goHpBarPoints.GetComponent("BarPoints") as BarPoints;
		}
		GameObject goSpdBarPoints = GameObject.Find("SpeedBarPoints");
		if (goSpdBarPoints) {
			spdBarScript = goSpdBarPoints.GetComponent("BarPoints") as BarPoints;
		}
		GameObject goPowBarPoints = GameObject.Find("PowerBarPoints");
		if (goPowBarPoints) {
			powBarScript = goPowBarPoints.GetComponent("BarPoints") as BarPoints;
		}
		
		usdLabel = GameObject.Find("USDLabel").GetComponent<USDLabel>();
		usdLabel.setEnable(false);
		
		moneyScript = GameObject.Find("Money").GetComponent("DisplayNumbers") as DisplayNumbers;
		GameObject goBuyCost = GameObject.Find("BuyCost");
		costScript = goBuyCost.GetComponent("DisplayNumbers") as DisplayNumbers;
		achCostScript = GameObject.Find("AchievementCost").GetComponent("AchievementCost") as AchievementCost;
		GameObject goIronSlaysMain = GameObject.Find("IronSlaysMain");
		// ProcessSavedList needs both mainScript and selectScript, so it has to run after both
		// lookups.
		if (goIronSlaysMain) {
			mainScript = goIronSlaysMain.GetComponent("IronSlaysMain") as IronSlaysMain;
			if (mainScript && mainScript.GetLoaded())
			{
			}			
			// Unlocks every part id stored in the saved lists before anything is displayed.
			ProcessSavedList();
		}

		GameObject title = GameObject.Find("LoadingTitle");
		// Two entries, title and background; a missing object leaves its entry null, and
		// EnterGameLevel skips null entries.
		loadingScript = new Loading[2];
		if (title) {
			loadingScript[0] = title.GetComponent("Loading") as Loading;
		}
		GameObject bg = GameObject.Find("LoadingBg");
		if (bg) {
			loadingScript[1] = bg.GetComponent("Loading") as Loading;
		}
		
		itemMallScript = GetComponent("ItemMallManager") as ItemMallManager;
		
		GameObject goRotateLabel = GameObject.Find("RotateLabel");
		if (goRotateLabel) {
			rotateScript = goRotateLabel.GetComponent("RotateLabel") as RotateLabel;
		}
		
		GameObject goScrollLabel = GameObject.Find("ScrollLabel");
		if (goScrollLabel) {
			scrollScript = goScrollLabel.GetComponent("ScrollLabel") as ScrollLabel;
		}
		
		// StartCoroutine runs PlayCamera up to its first yield at once, so PlayCamera reads the
		// raised flag before it is lowered again two lines later.
		if (IronSlaysMain.isGameOvered) {
			ignoreCamWaitTime = true;
			SetFactoryState(FactoryState.Start);
			IronSlaysMain.isGameOvered = false;
			ignoreCamWaitTime = false;
		}
		else {
			SetFactoryState(FactoryState.Open);
		}
		
		// Builds the robot model and the stat bars from the stored equipment ids, since no
		// category is open yet.
		Display();
	}
	
	/// <summary>
	/// Handles input once per frame: a keyboard pass by state, then a touch pass by state.
	/// </summary>
	void Update() {
		// Sets the flag on the first frame and leaves it set afterwards.
		if (!loadedItem) {
			loadedItem = true;
		}
		
		if (factoryState == FactoryState.Open) {
		}
		else if (factoryState == FactoryState.Start) {
		}
		else if (factoryState == FactoryState.ChooseRobot || factoryState == FactoryState.ChooseMap) {
			
			if (factoryState == FactoryState.ChooseRobot) {
				// GetKey is true every frame the key is held, so holding an arrow rotates the
				// stage 0.1 per frame.
				if (Input.GetKey(KeyCode.LeftArrow)) {
					RotateStage(true, 0.1f, 1);
					if (rotateScript) {
						rotateScript.SetShown(false);
					}
				}
				if (Input.GetKey(KeyCode.RightArrow)) {
					RotateStage(false, 0.1f, 1);
					if (rotateScript) {
						rotateScript.SetShown(false);
					}
				}
			}
			
			if (Input.GetKeyDown(KeyCode.UpArrow)) {
				if (factoryState == FactoryState.ChooseRobot) {
					// Moves the part list only when a category is open and no purchase
					// confirmation is showing.
					if (GetBuyState() != BuyState.BuyConfirm && chooseRobotState > ChooseRobotState.Undefined) {
						SetCurSelectionId(true);
					}
				}
				else if (factoryState == FactoryState.ChooseMap) {
					// Maps wrap around at both ends, unlike the part list.
					SetNextMapType(true);
				}
				// Any list movement hides the scroll hint label.
				if (scrollScript) {
					scrollScript.SetShown(false);
				}
			}
			if (Input.GetKeyDown(KeyCode.DownArrow)) {
				if (factoryState == FactoryState.ChooseRobot) {
					if (GetBuyState() != BuyState.BuyConfirm && chooseRobotState > ChooseRobotState.Undefined) {
						SetCurSelectionId(false);
					}
				}
				else if (factoryState == FactoryState.ChooseMap) {
					SetNextMapType(false);
				}
				if (scrollScript) {
					scrollScript.SetShown(false);
				}
			}
		}
		else if (factoryState == FactoryState.Achievement) {
			// Left pages back and right pages forward; SetCurAchDisplayId wraps at both ends.
			if (Input.GetKeyDown(KeyCode.LeftArrow)) {
				SetCurAchDisplayId(true);
			}
			if (Input.GetKeyDown(KeyCode.RightArrow)) {
				SetCurAchDisplayId(false);
			}
		}
		
		// Part list scrolling by touch runs only inside the open category and outside a purchase
		// confirmation; stage rotation below runs in any ChooseRobot substate.
		if (factoryState == FactoryState.ChooseRobot) {
			if (chooseRobotState > ChooseRobotState.Undefined) {
				if (GetBuyState() != BuyState.BuyConfirm) {
			        int numTouches = Input.touchCount;
			        bool found = false;
			        if (numTouches > 0) {
			            // The loop stops at the first touch that is claimed or matches the tracked
			            // finger, so only one finger drives the list.
			            for(int index = 0; index < numTouches && !found; index++) {
			                Touch touch = Input.GetTouch(index);
			                // scrolllist region
			                if (touch.position.x >= 500 * AdjustScreen.GetGUIRatio()) {
								// A new finger is captured only on its Began phase and only when
								// no other finger is tracked.
								if (fingerId < 0 && touch.phase == TouchPhase.Began) {
									fingerId = touch.fingerId;
									lastTouchPos = touch.position;
									found = true;
								}
								else if (fingerId >= 0 && touch.fingerId == fingerId){
									if (touch.phase == TouchPhase.Moved) {
										// For example, with scrollLength 40, a 55-unit upward drag
										// moves one step toward higher indexes and resets the
										// anchor, so the next step needs another 40 units.
										if (Mathf.Abs(touch.position.y - lastTouchPos.y) > scrollLength) {
											if (touch.position.y - lastTouchPos.y > 0) {
												SetCurSelectionId(true);
											}
											else {
												SetCurSelectionId(false);
											}
											lastTouchPos = touch.position;
										}
										if (scrollScript) {
											scrollScript.SetShown(false);
										}
									}
									else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) {
										// Releasing the tracked finger frees fingerId for the next
										// touch.
										fingerId = -1;
									}
									found = true;
								}
							}
			            }
			        }
			        else {
			        	// No touches at all clears tracking, in case an Ended phase was missed.
			        	fingerId = -1;
			        }
				}
			}
				
			// left and right touch
			int numTouches2 = Input.touchCount;
	        // This pass uses the same fingerId and lastTouchPos as the list pass above, so a
	        // finger tracked there is also handled here while it lies inside the rotate rectangle.
	        bool found2 = false;
	        if (numTouches2 > 0) {
	            for(int index = 0; index < numTouches2 && !found2; index++) {
	                Touch touch = Input.GetTouch(index);
	                // Rotate rectangle: x from 121 to 855 and y from 41 to 250, both scaled by the
	                // GUI ratio.
	                if (touch.position.x >=  121 * AdjustScreen.GetGUIRatio() && touch.position.x <= 855 * AdjustScreen.GetGUIRatio()) {
	                if (touch.position.y >=  41 * AdjustScreen.GetGUIRatio() && touch.position.y <= 250 * AdjustScreen.GetGUIRatio()) {
						if (fingerId < 0 && touch.phase == TouchPhase.Began) {
							fingerId = touch.fingerId;
							lastTouchPos = touch.position;
							found2 = true;
						}
						else if (fingerId >= 0 && touch.fingerId == fingerId) {
							if (touch.phase == TouchPhase.Moved) {
								float degree = 5;
								
								// Example: a rightward move of 17 units passes the 5-unit
								// threshold and gives count 3 (17 / 5 truncated), so the stage
								// turns three negative steps of stageRotateAngle; the anchor is
								// then reset, so the 2-unit remainder is dropped.
								if (Mathf.Abs(touch.position.x - lastTouchPos.x) >= degree) {
									if (touch.position.x - lastTouchPos.x > 0) {
										RotateStage(false, stageRotateAngle, (int)(Mathf.Abs(touch.position.x - lastTouchPos.x) / degree));
									}
									else {
										RotateStage(true, stageRotateAngle, (int)(Mathf.Abs(touch.position.x - lastTouchPos.x) / degree));
									}
									lastTouchPos = touch.position;
								}
								
								// Any rotation hides the rotate hint label.
								if (rotateScript) {
									rotateScript.SetShown(false);
								}
							}
							else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) {
								fingerId = -1;
							}
							found2 = true;
						}
					}
					}
				}
	        }
	        else {
	        	fingerId = -1;
	        }
		}
		else if (factoryState == FactoryState.ChooseMap) {
		    int numTouches = Input.touchCount;
	        bool found = false;
	        if (numTouches > 0) {
	            for(int index = 0; index < numTouches && !found; index++) {
	                Touch touch = Input.GetTouch(index);
	                // Map list region: x from 100 to 500 scaled; a vertical drag longer than
	                // scrollLength steps the map, upward going to the next one.
	                if (touch.position.x >= 100 * AdjustScreen.GetGUIRatio() && touch.position.x <= 500 * AdjustScreen.GetGUIRatio()) {
						if (fingerId < 0 && touch.phase == TouchPhase.Began) {
							fingerId = touch.fingerId;
							lastTouchPos = touch.position;
							found = true;
						}
						else if (fingerId >= 0 && touch.fingerId == fingerId) {
							if (touch.phase == TouchPhase.Moved) {
								if (Mathf.Abs(touch.position.y - lastTouchPos.y) > scrollLength) {
									if (touch.position.y - lastTouchPos.y > 0) {
										SetNextMapType(true);
									}
									else {
										SetNextMapType(false);
									}
									lastTouchPos = touch.position;
								}
							}
							else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) {
								fingerId = -1;
							}
							found = true;
						}
						}
	            }
	        }
	        else {
	        	fingerId = -1;
	        }
		}
		else if (factoryState == FactoryState.Achievement) {
		    int numTouches = Input.touchCount;
	        bool found = false;
	        if (numTouches > 0) {
	            for(int index = 0; index < numTouches && !found; index++) {
	                Touch touch = Input.GetTouch(index);
	                // scrolllist region
	                if (touch.position.y >= 0 * AdjustScreen.GetGUIRatio() && touch.position.y <= 550 * AdjustScreen.GetGUIRatio()) {
						if (fingerId < 0 && touch.phase == TouchPhase.Began) {
							fingerId = touch.fingerId;
							lastTouchPos = touch.position;
							found = true;
						}
						else if (fingerId >= 0 && touch.fingerId == fingerId){
							if (touch.phase == TouchPhase.Moved) {
								// Swipes need more than 100 units horizontally; a rightward swipe
								// pages back and a leftward swipe pages forward, the reverse of
								// the arrow-key mapping in direction terms.
								if (Mathf.Abs(touch.position.x - lastTouchPos.x) > 100) {
									if (touch.position.x - lastTouchPos.x > 0) {
										SetCurAchDisplayId(false);
									}
									else {
										SetCurAchDisplayId(true);
									}
									lastTouchPos = touch.position;
								}
							}
							else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) {
								fingerId = -1;
							}
							found = true;
						}
					}
	            }
	        }
	        else {
	        	fingerId = -1;
	        }
		}
	}
	
	/// <summary>
	/// Destroying the player also destroys its children, so the attached booster and weapons go
	/// with it.
	/// </summary>
	public void RemovePlayer() {
		if (player) {
			Destroy(player);
		}
	}
	
	/// <summary>
	/// A non-null prefab replaces the remembered one; null re-instantiates the remembered prefab,
	/// and nothing happens when none has been set.
	/// </summary>
	public void LoadPlayer(GameObject newPlayerPrefab) {
		if (newPlayerPrefab) {
			playerPrefab = newPlayerPrefab;
		}
		
		if (playerPrefab) {
			// Destroying the body also destroys the attachments parented under it; Unity's null
			// check then treats their fields as false, so the Load methods below simply create new
			// ones.
			if (player) {
				Destroy(player);
				player = null;
			}
			
			if (movingStage) {
				// The player is created at the stage position and parented to the stage, so it
				// follows the stage's rise animation.
				player = Instantiate(playerPrefab, movingStage.transform.position, Quaternion.identity) as GameObject;
				player.transform.parent = movingStage.transform;
			}
		}
	}
	
	/// <summary>
	/// Requires a current player whose rig contains these exact child paths; Find returns null for
	/// a missing path, and the instantiate call then uses it.
	/// </summary>
	public void LoadBooster(GameObject newBooster) {
		if (newBooster) {
			if (booster) {
				Destroy(booster);
				booster = null;
			}
			
			if (player) {
				Transform TRSpine = player.transform.Find("Bip001/Bip001 Pelvis/Bip001 Spine");
				Transform TRBoosterModel = player.transform.Find("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Z Booster");
				
				// Placed at the rig's booster marker, but parented to the spine so it follows the
				// body animation.
				booster = Instantiate(newBooster, TRBoosterModel.position, TRBoosterModel.rotation) as GameObject;
				
				booster.transform.parent = TRSpine;
			}
		}
	}
	
	public void LoadMainWeapon(GameObject newMainWeapon) {
		if (newMainWeapon) {
			if (mainWeapon) {
				Destroy(mainWeapon);
				mainWeapon = null;
			}
			
			if (player) {
				Transform TRRightHand = player.transform.Find("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Neck/Bip001 R Clavicle/Bip001 R UpperArm/Bip001 R Forearm/Bip001 R Hand");
				Transform TRWeaponModel = player.transform.Find("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Neck/Bip001 R Clavicle/Bip001 R UpperArm/Bip001 R Forearm/Bip001 R Hand/GunTip01");
				
				// Positioned at the right hand and oriented by the GunTip01 marker under it, then
				// parented to the hand.
				mainWeapon = Instantiate(newMainWeapon, TRRightHand.position, TRWeaponModel.rotation) as GameObject;
				
				mainWeapon.transform.parent = TRRightHand;
				
				// find FIRE and erase its renderer
				Transform fire = mainWeapon.transform.FindChild("Fire");
				if (fire && fire.gameObject.renderer) {
					fire.gameObject.renderer.enabled = false;
				}
			}
		}
	}
	
	public void LoadSword(GameObject newSword) {
		if (newSword) {
			if (sword) {
				Destroy(sword);
				sword = null;
			}
			
			if (player) {
				Transform TRLeftForearm = player.transform.Find("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Neck/Bip001 L Clavicle/Bip001 L UpperArm/Bip001 L Forearm");
				
				// The sword takes both position and rotation from the left forearm and stays
				// parented to it.
				sword = Instantiate(newSword, TRLeftForearm.position, TRLeftForearm.rotation) as GameObject;
				
				sword.transform.parent = TRLeftForearm;
			}
		}
	}
	
	public void LoadSubWeaponA(GameObject newSubWeaponA) {
		if (newSubWeaponA) {
			if (subWeaponA) {
				Destroy(subWeaponA);
				subWeaponA = null;
			}
			
			if (player) {
				Transform TRSpine = player.transform.Find("Bip001/Bip001 Pelvis/Bip001 Spine");
				// Placed at the left shoulder marker and parented to the spine; LoadSubWeaponB
				// does the same with the right marker.
				Transform TRWeaponModel = player.transform.Find("Bip001/Bip001 Pelvis/Bip001 Spine/ShouldergunL");
				
				subWeaponA = Instantiate(newSubWeaponA, TRWeaponModel.position, TRWeaponModel.rotation) as GameObject;
				
				subWeaponA.transform.parent = TRSpine;
				
				// find FIRE and erase its renderer
				Transform fire = subWeaponA.transform.FindChild("GunFire");
				if (fire && fire.gameObject.renderer) {
					fire.gameObject.renderer.enabled = false;
				}
			}
		}
	}
	
	public void LoadSubWeaponB(GameObject newSubWeaponB) {
		if (newSubWeaponB) {
			if (subWeaponB) {
				Destroy(subWeaponB);
				subWeaponB = null;
			}
			
			if (player) {
				Transform TRSpine = player.transform.Find("Bip001/Bip001 Pelvis/Bip001 Spine");
				Transform TRWeaponModel = player.transform.Find("Bip001/Bip001 Pelvis/Bip001 Spine/ShouldergunR");
				
				subWeaponB = Instantiate(newSubWeaponB, TRWeaponModel.position, TRWeaponModel.rotation) as GameObject;
				
				subWeaponB.transform.parent = TRSpine;
				
				// find FIRE and erase its renderer
				Transform fire = subWeaponB.transform.FindChild("GunFire");
				if (fire && fire.gameObject.renderer) {
					fire.gameObject.renderer.enabled = false;
				}
			}
		}
	}

	/// <summary>
	/// Camera intro: an optional wait, the camera and stage animations, then a second wait of
	/// camPlayTime before the robot selection opens.
	/// </summary>
	IEnumerator PlayCamera(float waitTime) {
		if (!ignoreCamWaitTime) {
			yield return new WaitForSeconds(waitTime);
		}

		PlaySound("MovingCam");

		if (mainCamera) {
			mainCamera.animation.Play("startcam", PlayMode.StopAll);
		}
		if (movingStage) {
			movingStage.animation.Play("map_factory_stage@rise");
		}
		
		yield return new WaitForSeconds(camPlayTime);
		SetFactoryState(FactoryState.ChooseRobot);
	}
	
	/// <summary>
	/// Every transition first hides the USD price label; the branches after the assignment set the
	/// logo, the background and what the new state needs.
	/// </summary>
	public void SetFactoryState(FactoryState newState) {
		usdLabel.setEnable(false);
		if (newState == FactoryState.ChooseMap) {
		}
		else if (newState == FactoryState.Open && factoryState == FactoryState.ChooseRobot) {
			SetChooseRobotState(ChooseRobotState.Undefined);
		}

		factoryState = newState;
		if (factoryState == FactoryState.Open) {
			mainCamera.animation.Play("startcam_still");
			movingStage.animation.Play("map_factory_stage@bottom");
			
			guiLogo.guiTexture.enabled = true;
			guiBgScreen.guiTexture.enabled = false;
		}
		else if (factoryState == FactoryState.Start) {
			// Starts the camera intro coroutine and shows the current money.
			StartCoroutine(PlayCamera(camWaitTime));

			moneyScript.UpdateNumber(IronSlaysMain.money);
			
			guiLogo.guiTexture.enabled = false;
			guiBgScreen.guiTexture.enabled = false;
		}
		else if (factoryState == FactoryState.Achievement) {
			guiLogo.guiTexture.enabled = false;
			guiBgScreen.guiTexture.enabled = true;
			
			// The achievement view opens on the first entry.
			SetAchDisplayId(0);
		}
		else if (factoryState == FactoryState.ChooseRobot) {
			guiLogo.guiTexture.enabled = false;
			guiBgScreen.guiTexture.enabled = false;
		}
		else if (factoryState == FactoryState.ChooseMap) {
			// Stores the chosen equipment ids with IronSlaysMain as the factory leaves robot
			// selection.
			mainScript.SetSavedEquip(selectScript.GetBodyId(), selectScript.GetBoosterId(), selectScript.GetMainWeaponId(), selectScript.GetSubWeaponAId(), selectScript.GetSubWeaponBId(), selectScript.GetCoreId());
			
			guiLogo.guiTexture.enabled = false;
			guiBgScreen.guiTexture.enabled = true;
			
			// Called after the assignment because SetMapType acts only in ChooseMap.
			SetMapType(tmpMapType);
		}
		else if (factoryState == FactoryState.ChooseAutoAim) {
			guiLogo.guiTexture.enabled = false;
			guiBgScreen.guiTexture.enabled = true;
		}
		
		else if (factoryState == FactoryState.EnterGameLevel) {
			foreach (Loading script in loadingScript) {
				if (script) {
					script.SetDisplay(true);
				}
			}
			
			guiLogo.guiTexture.enabled = false;
			guiBgScreen.guiTexture.enabled = false;
			
			// Scene index follows the map: Jungle 1, SeaBase 2, FrontLine 3, and anything else
			// falls back to 1.
			switch (GetMapType()) {
			case ChooseMapType.Jungle:
				Application.LoadLevel(1);
				break;
			case ChooseMapType.SeaBase:
				Application.LoadLevel(2);
				break;
			case ChooseMapType.FrontLine:
				Application.LoadLevel(3);
				break;
			default:
				Application.LoadLevel(1);
				break;
			}
		}
	}
	
	public FactoryState GetFactoryState() {
		return factoryState;
	}

	/// <summary>
	/// One row of the part list: slot textures (element 0 is the default), subtitle, display
	/// object, and two spec-icon indexes where 0 means no icon lit and n lights icon n-1.
	/// </summary>
	struct SelectionArray {
		public Texture[] slotTextures;
		public Texture subTitleTexture;
		public GameObject displayObject;
		public int type1;
		public int type2;
	};
	SelectionArray[] selectionArray;
	
	/// <summary>
	/// Ignored outside ChooseRobot and when the category does not change. Opening a category loads
	/// its spec icon textures, rebuilds selectionArray and restores the stored selection; Undefined
	/// closes it and resets the stage rotation.
	/// </summary>
	public void SetChooseRobotState(ChooseRobotState state) {
		if (factoryState == FactoryState.ChooseRobot && chooseRobotState != state) {
			// Cleared first, so a category with no stored selection starts at -1;
			// UpdateSelectionSlot then shows entry 0.
			curSelectionId = -1;
			chooseRobotState = state;
			if (chooseRobotState == ChooseRobotState.Undefined) {
				factoryStage.rotation = oriFactoryStageRotation;
				usdLabel.setEnable(false);
			}
			if (chooseRobotState > ChooseRobotState.Undefined) {
				RobotSelection.SpecIconType[] specIconTypes;
				switch (chooseRobotState) {
				case ChooseRobotState.Body:
					specIconTypes = selectScript.bodySpecIcons;
					break;
				case ChooseRobotState.Booster:
					specIconTypes = selectScript.boosterSpecIcons;
					break;
				case ChooseRobotState.MainWeapon:
					specIconTypes = selectScript.mainWeaponSpecIcons;
					break;
				case ChooseRobotState.SubWeaponA:
					specIconTypes = selectScript.subWeaponASpecIcons;
					break;
				case ChooseRobotState.SubWeaponB:
					specIconTypes = selectScript.subWeaponBSpecIcons;
					break;
				case ChooseRobotState.Core:
					specIconTypes = selectScript.coreSpecIcons;
					break;
				default:
					specIconTypes = null;
					break;
				}
				
				// Exactly two spec icon groups are filled; the category's icon type list is
				// expected to hold two entries.
				RobotSelection.SpecIcon[] specIcons = new RobotSelection.SpecIcon[2];
				int i = 0;
				foreach (RobotSelection.SpecIconType type in specIconTypes) {
					specIcons[i] = selectScript.GetSpecIcon(type);
					++i;
				}
				
				// Each spec icon carries four textures: element 0 is the group title and elements
				// 1 to 3 are the three level icons.
				selectionSpecTitle1.texture = specIcons[0].textures[0];
				selectionSpecIcon1[0].texture = specIcons[0].textures[1];
				selectionSpecIcon1[1].texture = specIcons[0].textures[2];
				selectionSpecIcon1[2].texture = specIcons[0].textures[3];
				selectinoSpecTitle2.texture = specIcons[1].textures[0];
				selectionSpecIcon2[0].texture = specIcons[1].textures[1];
				selectionSpecIcon2[1].texture = specIcons[1].textures[2];
				selectionSpecIcon2[2].texture = specIcons[1].textures[3];
				
				switch (chooseRobotState) {
				case ChooseRobotState.Body:
					RobotSelection.AttrBody[] attrBodies = selectScript.GetAttrBodies();
					selectionArray = new SelectionArray[attrBodies.Length];
					int i0 = 0;
					foreach (RobotSelection.AttrBody attr in attrBodies) {
						selectionArray[i0].slotTextures = attr.textures;
						selectionArray[i0].subTitleTexture = attr.subTitleTexture;
						selectionArray[i0].displayObject = attr.displayBody;
						// Bodies light no spec icon in either group.
						selectionArray[i0].type1 = 0;
						selectionArray[i0].type2 = 0;
						++i0;
					}
					break;
				case ChooseRobotState.Booster:
					RobotSelection.AttrBooster[] attrBoosters = selectScript.GetAttrBoosters();
					selectionArray = new SelectionArray[attrBoosters.Length];
					int i1 = 0;
					foreach (RobotSelection.AttrBooster attr in attrBoosters) {
						selectionArray[i1].slotTextures = attr.textures;
						selectionArray[i1].subTitleTexture = attr.subTitleTexture;
						selectionArray[i1].displayObject = attr.booster;
						selectionArray[i1].type1 = attr.slot;
						// The booster type enum starts at 0, so it is shifted by one to keep 0
						// meaning "none"; type 0 lights the first icon.
						selectionArray[i1].type2 = (int)attr.type + 1;
						++i1;
					}
					break;
				case ChooseRobotState.MainWeapon:
					RobotSelection.AttrMainWeapon[] attrMainWeapons = selectScript.GetAttrMainWeapons();
					selectionArray = new SelectionArray[attrMainWeapons.Length];
					int i2 = 0;
					foreach (RobotSelection.AttrMainWeapon attr in attrMainWeapons) {
						selectionArray[i2].slotTextures = attr.textures;
						selectionArray[i2].subTitleTexture = attr.subTitleTexture;
						selectionArray[i2].displayObject = attr.gun; // possible null
						selectionArray[i2].type1 = (int)attr.type1;
						selectionArray[i2].type2 = (int)attr.type2;
						++i2;
					}
					break;
				case ChooseRobotState.SubWeaponA:
					RobotSelection.AttrSubWeaponA[] attrSubWeaponAs = selectScript.GetAttrSubWeaponAs();
					selectionArray = new SelectionArray[attrSubWeaponAs.Length];
					int i3 = 0;
					foreach (RobotSelection.AttrSubWeaponA attr in attrSubWeaponAs) {
						selectionArray[i3].slotTextures = attr.textures;
						selectionArray[i3].subTitleTexture = attr.subTitleTexture;
						selectionArray[i3].displayObject = attr.subWeapon; // possible null
						selectionArray[i3].type1 = (int)attr.type1;
						selectionArray[i3].type2 = (int)attr.type2;
						++i3;
					}
					break;
				case ChooseRobotState.SubWeaponB:
					RobotSelection.AttrSubWeaponB[] attrSubWeaponBs = selectScript.GetAttrSubWeaponBs();
					selectionArray = new SelectionArray[attrSubWeaponBs.Length];
					int i4 = 0;
					foreach (RobotSelection.AttrSubWeaponB attr in attrSubWeaponBs) {
						selectionArray[i4].slotTextures = attr.textures;
						selectionArray[i4].subTitleTexture = attr.subTitleTexture;
						selectionArray[i4].displayObject = attr.subWeapon;  // possible null
						selectionArray[i4].type1 = (int)attr.type1;
						selectionArray[i4].type2 = (int)attr.type2;
						++i4;
					}
					break;
				// Cores set only the textures; type1 and type2 stay 0 and the display object stays
				// null.
				case ChooseRobotState.Core:
					RobotSelection.AttrCore[] attrCores = selectScript.GetAttrCores();
					selectionArray = new SelectionArray[attrCores.Length];
					int i5 = 0;
					foreach (RobotSelection.AttrCore attr in attrCores) {
						selectionArray[i5].slotTextures = attr.textures;
						selectionArray[i5].subTitleTexture = attr.subTitleTexture;
						++i5;
					}
					break;
				default:
					break;
				}
				
			    // A negative stored id leaves curSelectionId at -1.
			    int tmpId = selectScript.GetSelectionId(chooseRobotState);
				if (tmpId >= 0) {
					curSelectionId = tmpId;
				}
				
				UpdateSelectionSlot();
			}
		}
	}
	
	public ChooseRobotState GetChooseRobotState() {
		return chooseRobotState;
	}
	
	/// <summary>
	/// Waits, then reloads scene 0.
	/// </summary>
	IEnumerator Restart(float waitTime) {
		yield return new WaitForSeconds(waitTime);
		
		Application.LoadLevel(0);
	}
	
	/// <summary>
	/// Refreshes the three visible slots, the stat bars, the subtitle, the spec icon brightness and
	/// the price or unlock display for curSelectionId, then rebuilds the model. An empty
	/// selectionArray skips all of it except Display.
	/// </summary>
	void UpdateSelectionSlot() {
		if (selectionArray.Length > 0) {
			int[] indexes = new int[3];
			
			if (curSelectionId < 0) {
				curSelectionId = 0;
			}
			indexes[1] = curSelectionId;
			
			// Example with four entries and curSelectionId 3: indexes become [2, 3, -1] and the
			// forward slot is deactivated; with curSelectionId 0 they become [-1, 0, 1].
			if (indexes[1] - 1 < 0) {
				indexes[0] = -1; // missing backward slot
			}
			else {
				indexes[0] = indexes[1] - 1;
			}
	        if (indexes[1] + 1 >= selectionArray.Length) {
				indexes[2] = -1; // missing forward slot
	        }
	        else {
	        	indexes[2] = indexes[1] + 1;
	        }
			
			for (int i = 0; i < 3; ++i) {
				if (indexes[i] != -1) {
					selectionSlots[i].gameObject.active = true;
					selectionSlots[i].texture = selectionArray[indexes[i]].slotTextures[0]; // first element is the default texture
				}
				else {
					selectionSlots[i].gameObject.active = false;
				}
			}
			
			// Bars preview the highlighted entry in place of the stored one for this category.
			UpdateBar(chooseRobotState, indexes[1]);
			
			SelectionSlot selectionSlotScript = (selectionSubTitle.GetComponent("SelectionSlot") as SelectionSlot);
			if (selectionSlotScript) {
				if (selectionSlotScript.GetSelectionType() == SelectionSlot.SelectionType.SubTitle ||
					selectionSlotScript.GetSelectionType() == SelectionSlot.SelectionType.SpecTitle) {
					selectionSlotScript.SetSubTitleTexture(selectionArray[indexes[1]].subTitleTexture);
				}
			}
			
			// Example: type1 of 2 makes icon 1 bright and icons 0 and 2 dim; alpha is brightColor
			// in both cases.
			if (selectionArray[indexes[1]].type1 > 0) {
				for (int i = 0; i < 3; ++i) {
					if (i == selectionArray[indexes[1]].type1 - 1) {
						selectionSpecIcon1[i].color	= new Color(brightColor, brightColor, brightColor, brightColor);
					}
					else {
						selectionSpecIcon1[i].color	= new Color(dimColor, dimColor, dimColor, brightColor);
					}
				}
			}
			else {
				for (int i = 0; i < 3; ++i) {
					selectionSpecIcon1[i].color	= new Color(dimColor, dimColor, dimColor, brightColor);
				}
			}
			
			if (selectionArray[indexes[1]].type2 > 0) {
				for (int i = 0; i < 3; ++i) {
					if (i == selectionArray[indexes[1]].type2 - 1) {
						selectionSpecIcon2[i].color	= new Color(brightColor, brightColor, brightColor, brightColor);
					}
					else {
						selectionSpecIcon2[i].color	= new Color(dimColor, dimColor, dimColor, brightColor);
					}
				}
			}
			else {
				for (int i = 0; i < 3; ++i) {
					selectionSpecIcon2[i].color	= new Color(dimColor, dimColor, dimColor, brightColor);
				}
			}
			
			// All three price displays are cleared first, so only the one that matches the entry
			// is shown.
			costScript.UpdateNumber(-1);
			usdLabel.setEnable(false);
			achCostScript.DisableIcon();
			// Locked entries show exactly one unlock route, checked in this order: money price,
			// achievement, item mall product.
			if (!IsEnabled(curSelectionId)) {
				int achId = IsAchItem(curSelectionId);
				
				if (IsBuyItem(curSelectionId)) {
					if (costScript) {
						costScript.UpdateNumber(BuyMoney(curSelectionId));
					}
					else {
						costScript.UpdateNumber(-1);
					}
				}
				else if (achId >= 0) {
					RobotSelection.AchievementProperty prop = selectScript.GetAchievement(achId);
					achCostScript.UpdateAch(prop.icon, prop.desc);
				}
				else if (IsItemmallItem(curSelectionId)) {
					int itemmallId = getItemMallId(curSelectionId);
					if (itemmallId != -1) {
						usdLabel.setLabel(selectScript.itemmallArray[itemmallId].requestProductPrice.ToString());
						usdLabel.setEnable(true);
					}
				}
			}
		}
		
		Display();
	}
	
	public int GetCurSelectionId() {
		return curSelectionId;
	}
	
	/// <summary>
	/// Steps the list with clamping at both ends, with no wrap; the gear sound plays even when the
	/// index does not move.
	/// </summary>
	private void SetCurSelectionId(bool next) {
		PlaySound("Gear");
		
		if (next) {
			if (curSelectionId + 1 < selectionArray.Length) {
				curSelectionId++;
			}
		}
		else {
			if (curSelectionId - 1 >= 0) {
				curSelectionId--;
			}
		}
		UpdateSelectionSlot();
	}
	
	/// <summary>
	/// Ignored outside ChooseMap; otherwise updates the map slots, the earth textures and the point
	/// position for the new map.
	/// </summary>
	public void SetMapType(ChooseMapType newMapType) {
		if (factoryState == FactoryState.ChooseMap) {
			mapType = newMapType;
			UpdateMapSlot();
			
			MapLine lineScript = mapLine.GetComponent("MapLine") as MapLine;
			lineScript.SetEarthTexture(mapType);
			EarthIcon iconScript = earthIcon.GetComponent("EarthIcon") as EarthIcon;
			iconScript.SetEarthTexture(mapType);
			EarthPoint pointScript = earthPoint.GetComponent("EarthPoint") as EarthPoint;
			pointScript.SetPos(mapType);
		}
	}
	
	public ChooseMapType GetMapType() {
		return mapType;
	}
	
	/// <summary>
	/// Cycles over Jungle, SeaBase and FrontLine: next from FrontLine goes to Jungle and previous
	/// from Jungle goes to FrontLine.
	/// </summary>
	private void SetNextMapType(bool next) {
		PlaySound("Map");
		
		int mapTypeId = (int)mapType;
		
		if (next) {
			if (mapTypeId < (int)ChooseMapType.FrontLine) {
				mapTypeId++;
			}
			else {
				mapTypeId = 0;
			}			
		}
		else {
			if (mapTypeId > 0) {
				mapTypeId--;
			}
			else {
				mapTypeId = (int)ChooseMapType.FrontLine;
			}
		}
		SetMapType((ChooseMapType)mapTypeId);
	}
	
	/// <summary>
	/// Fills the slots from last to first, walking back through mapTextures with wrap, so the last
	/// slot shows the current map. Example with three slots and three textures at Jungle (0): ids
	/// become [1, 2, 0].
	/// </summary>
	private void UpdateMapSlot() {
		int mapTypeId = (int)mapType;
		int[] ids = new int[mapSlots.Length];
		
		for (int i = ids.Length - 1; i >= 0; --i) {
			ids[i] = mapTypeId;
			if (mapTypeId <= 0) {
				mapTypeId = mapTextures.Length - 1;
			}
			else {
				mapTypeId--;
			}
		}
		
		for (int i = mapSlots.Length - 1; i >= 0; --i) {
			mapSlots[i].texture = mapTextures[ids[i]];
		}
	}
	
	/// <summary>
	/// Rebuilds the robot model and the stat bars. The open category uses curSelectionId when it is
	/// not negative; every other part uses the id stored in RobotSelection.
	/// </summary>
	public void Display() {
		int bodyId = (curSelectionId >= 0 && chooseRobotState == ChooseRobotState.Body ? curSelectionId : selectScript.GetBodyId());
		
		int boosterId = (curSelectionId >= 0 && chooseRobotState == ChooseRobotState.Booster ? curSelectionId : selectScript.GetBoosterId());

		int weaponId = (curSelectionId >= 0 && chooseRobotState == ChooseRobotState.MainWeapon ? curSelectionId : selectScript.GetMainWeaponId());
		
		int weaponAId = (curSelectionId >= 0 && chooseRobotState == ChooseRobotState.SubWeaponA ? curSelectionId : selectScript.GetSubWeaponAId());
		
		int weaponBId = (curSelectionId >= 0 && chooseRobotState == ChooseRobotState.SubWeaponB ? curSelectionId : selectScript.GetSubWeaponBId());
		
		int coreId = (curSelectionId >= 0 && chooseRobotState == ChooseRobotState.Core ? curSelectionId : selectScript.GetCoreId());
		
		int bodyArmor = 0;
		int bodyPower = 0;
		int bodySpeed = 0;
		int boosterSpeed = 0;
		int coreArmor = 0;
		int corePower = 0;
		int coreSpeed = 0;
		
		// Ids outside the array load nothing and leave that part's stats at 0.
		if (bodyId >= 0 && selectScript.attrBodyArray.Length >= bodyId + 1) {
			GameObject bodyObject = selectScript.attrBodyArray[bodyId].GetDisplay();
			bodyArmor = selectScript.attrBodyArray[bodyId].armor;
			bodyPower = selectScript.attrBodyArray[bodyId].power;
			bodySpeed = selectScript.attrBodyArray[bodyId].speed;
			if (bodyObject) {
				// LoadPlayer runs first and recreates the body, so each attachment below is loaded
				// onto the new body.
				LoadPlayer(bodyObject);
			}
		}
		
		if (boosterId >= 0 && selectScript.attrBoosterArray.Length >= boosterId + 1) {
			GameObject boosterObject = selectScript.attrBoosterArray[boosterId].GetDisplay();
			boosterSpeed = selectScript.attrBoosterArray[boosterId].speed;
			if (boosterObject) {
				LoadBooster(boosterObject);
			}
		}
		
		if (weaponId >= 0 && selectScript.attrMainWeaponArray.Length >= weaponId + 1) {
			GameObject weaponObject = selectScript.attrMainWeaponArray[weaponId].GetDisplay();
			if (weaponObject) {
				LoadMainWeapon(weaponObject);
			}
			// The sword comes from the main weapon's entry and is loaded alongside the gun.
			GameObject swordObject = selectScript.attrMainWeaponArray[weaponId].swordProperty.sword;
			if (swordObject) {
				LoadSword(swordObject);
			}
		}
		
		if (weaponAId >= 0 && selectScript.attrSubWeaponAArray.Length >= weaponAId + 1) {
			GameObject weaponObject = selectScript.attrSubWeaponAArray[weaponAId].GetDisplay();
			if (weaponObject) {
				LoadSubWeaponA(weaponObject);
			}
		}
		
		if (weaponBId >= 0 && selectScript.attrSubWeaponBArray.Length >= weaponBId + 1) {
			GameObject weaponObject = selectScript.attrSubWeaponBArray[weaponBId].GetDisplay();
			if (weaponObject) {
				LoadSubWeaponB(weaponObject);
			}
		}
		
		if (coreId >= 0 && selectScript.attrCoreArray.Length >= coreId + 1) {
			coreArmor = selectScript.attrCoreArray[coreId].armor;
			corePower = selectScript.attrCoreArray[coreId].power;
			coreSpeed = selectScript.attrCoreArray[coreId].speed;
		}
		
		// Totals: hp is body armor plus core armor, for example 3 + 2 = 5; speed adds body,
		// booster and core speed; power adds body and core power.
		if (hpBarScript) {
			hpBarScript.SetMagnitude(bodyArmor + coreArmor);
		}
		if (spdBarScript) {
			spdBarScript.SetMagnitude(bodySpeed + boosterSpeed + coreSpeed);
		}
		if (powBarScript) {
			powBarScript.SetMagnitude(bodyPower + corePower);
		}
	}
	
	/// <summary>
	/// Stored id for the open category, or -1 when no category is open.
	/// </summary>
	public int GetRobotSelectionCurId() {
		int curId = -1;
		switch (chooseRobotState) {
		case ChooseRobotState.Body:
			curId = selectScript.GetBodyId();
			break;
		case ChooseRobotState.Booster:
			curId = selectScript.GetBoosterId();
			break;
		case ChooseRobotState.MainWeapon:
			curId = selectScript.GetMainWeaponId();
			break;
		case ChooseRobotState.SubWeaponA:
			curId = selectScript.GetSubWeaponAId();
			break;
		case ChooseRobotState.SubWeaponB:
			curId = selectScript.GetSubWeaponBId();
			break;
		case ChooseRobotState.Core:
			curId = selectScript.GetCoreId();
			break;
		}
		return curId;
	}

	public bool IsDifferentSelection() {
		// Equal ids give false, because equality needs curSelectionId -1 and IsEnabled returns
		// false for negative ids; different ids give true.
		return ((GetCurSelectionId() == GetRobotSelectionCurId()) ? (GetCurSelectionId() == -1 && IsEnabled(GetCurSelectionId())) : true);
	}
	
	/// <summary>
	/// A part counts as sold for money when its buyMoney is above 0; negative ids and a closed
	/// category give false.
	/// </summary>
	public bool IsBuyItem(int id) {
		bool isBuyItem = false;
		
		if (id >= 0) {
			switch (chooseRobotState) {
			case ChooseRobotState.Body:
				isBuyItem = (selectScript.GetAttrBody(id).buyMoney > 0);
				break;
			case ChooseRobotState.Booster:
				isBuyItem = (selectScript.GetAttrBooster(id).buyMoney > 0);
				break;
			case ChooseRobotState.MainWeapon:
				isBuyItem = (selectScript.GetAttrMainWeapon(id).buyMoney > 0);
				break;
			case ChooseRobotState.SubWeaponA:
				isBuyItem = (selectScript.GetAttrSubWeaponA(id).buyMoney > 0);
				break;
			case ChooseRobotState.SubWeaponB:
				isBuyItem = (selectScript.GetAttrSubWeaponB(id).buyMoney > 0);
				break;
			case ChooseRobotState.Core:
				isBuyItem = (selectScript.GetAttrCore(id).buyMoney > 0);
				break;
			}
		}
		
		return isBuyItem;
	}
	
	public int BuyMoney(int id) {
		int buyMoney = 0;
		
		if (id >= 0) {
			switch (chooseRobotState) {
			case ChooseRobotState.Body:
				buyMoney = selectScript.GetAttrBody(id).buyMoney;
				break;
			case ChooseRobotState.Booster:
				buyMoney = selectScript.GetAttrBooster(id).buyMoney;
				break;
			case ChooseRobotState.MainWeapon:
				buyMoney = selectScript.GetAttrMainWeapon(id).buyMoney;
				break;
			case ChooseRobotState.SubWeaponA:
				buyMoney = selectScript.GetAttrSubWeaponA(id).buyMoney;
				break;
			case ChooseRobotState.SubWeaponB:
				buyMoney = selectScript.GetAttrSubWeaponB(id).buyMoney;
				break;
			case ChooseRobotState.Core:
				buyMoney = selectScript.GetAttrCore(id).buyMoney;
				break;
			}
		}
		
		return buyMoney;
	}

	/// <summary>
	/// Returns the achievement id that unlocks the entry, or -1 when there is none.
	/// </summary>
	public int IsAchItem(int id) {
		int achId = -1;
		
		if (id >= 0) {
			switch (chooseRobotState) {
			case ChooseRobotState.Body:
				if (selectScript.GetAttrBody(id).achievementId >= 0) {
					achId = selectScript.GetAttrBody(id).achievementId;
				}
				break;
			case ChooseRobotState.Booster:
				if (selectScript.GetAttrBooster(id).achievementId >= 0) {
					achId = selectScript.GetAttrBooster(id).achievementId;
				}
				break;
			case ChooseRobotState.MainWeapon:
				if (selectScript.GetAttrMainWeapon(id).achievementId >= 0) {
					achId = selectScript.GetAttrMainWeapon(id).achievementId;
				}
				break;
			case ChooseRobotState.SubWeaponA:
				if (selectScript.GetAttrSubWeaponA(id).achievementId >= 0) {
					achId = selectScript.GetAttrSubWeaponA(id).achievementId;
				}
				break;
			case ChooseRobotState.SubWeaponB:
				if (selectScript.GetAttrSubWeaponB(id).achievementId >= 0) {
					achId = selectScript.GetAttrSubWeaponB(id).achievementId;
				}
				break;
			case ChooseRobotState.Core:
				if (selectScript.GetAttrCore(id).achievementId >= 0) {
					achId = selectScript.GetAttrCore(id).achievementId;
				}		
				break;
			}
		}
		
		return achId;
	}
	
	/// <summary>
	/// True only when the entry's itemMallId lies inside itemmallArray.
	/// </summary>
	public bool IsItemmallItem(int id) {
		bool isItemmallItem = false;
		
		if (id >= 0) {
			switch (chooseRobotState) {
			case ChooseRobotState.Body:
				isItemmallItem = (selectScript.GetAttrBody(id).itemMallId >= 0 && selectScript.GetAttrBody(id).itemMallId < selectScript.itemmallArray.Length);
				break;
			case ChooseRobotState.Booster:
				isItemmallItem = (selectScript.GetAttrBooster(id).itemMallId >= 0 && selectScript.GetAttrBooster(id).itemMallId < selectScript.itemmallArray.Length);
				break;
			case ChooseRobotState.MainWeapon:
				isItemmallItem = (selectScript.GetAttrMainWeapon(id).itemMallId >= 0 && selectScript.GetAttrMainWeapon(id).itemMallId < selectScript.itemmallArray.Length);
				break;
			case ChooseRobotState.SubWeaponA:
				isItemmallItem = (selectScript.GetAttrSubWeaponA(id).itemMallId >= 0 && selectScript.GetAttrSubWeaponA(id).itemMallId < selectScript.itemmallArray.Length);
				break;
			case ChooseRobotState.SubWeaponB:
				isItemmallItem = (selectScript.GetAttrSubWeaponB(id).itemMallId >= 0 && selectScript.GetAttrSubWeaponB(id).itemMallId < selectScript.itemmallArray.Length);
				break;
			case ChooseRobotState.Core:
				isItemmallItem = (selectScript.GetAttrCore(id).itemMallId >= 0 && selectScript.GetAttrCore(id).itemMallId < selectScript.itemmallArray.Length);
				break;
			}
		}
		
		return isItemmallItem;
	}
	
	/// <summary>
	/// Only locked entries can be bought: money items need a positive price no larger than the
	/// current money, and item mall items qualify with no further check here.
	/// </summary>
	public bool CanBuy() {
		int id = GetCurSelectionId();
		bool canBuy = false;
		if (id >= 0 && !IsEnabled(id)) {
			if (IsBuyItem(id)) {
				if (BuyMoney(id) > 0 &&
					mainScript.GetMoney() >= BuyMoney(id)) {
					canBuy = true;
				}
			}
			else if (IsItemmallItem(id)) {
				canBuy = true;
			}
		}
		return canBuy;
	}
	
	/// <summary>
	/// Unlocked state of the entry in the open category; false for negative ids or a closed
	/// category.
	/// </summary>
	public bool IsEnabled(int id) {
		bool enabled = false;
		if (id >= 0) {
			switch (chooseRobotState) {
			case ChooseRobotState.Body:
				enabled = selectScript.GetAttrBody(id).enabled;
				break;
			case ChooseRobotState.Booster:
				enabled = selectScript.GetAttrBooster(id).enabled;
				break;
			case ChooseRobotState.MainWeapon:
				enabled = selectScript.GetAttrMainWeapon(id).enabled;
				break;
			case ChooseRobotState.SubWeaponA:
				enabled = selectScript.GetAttrSubWeaponA(id).enabled;
				break;
			case ChooseRobotState.SubWeaponB:
				enabled = selectScript.GetAttrSubWeaponB(id).enabled;
				break;
			case ChooseRobotState.Core:
				enabled = selectScript.GetAttrCore(id).enabled;
				break;
			}
		}
		return enabled;
	}

	/// <summary>
	/// Commits the highlighted entry, rebuilds the model and closes the category; -1 is committed
	/// as entry 0.
	/// </summary>
	public void SetEquipId() {
		if (curSelectionId < 0) {
			curSelectionId = 0;
		}
		Debug.Log("choose:" + chooseRobotState + "   curSelectionId:" + curSelectionId);
		selectScript.SetSelectionId(chooseRobotState, curSelectionId);
		Display();
		
		SetChooseRobotState(ChooseRobotState.Undefined);
	}

	/// <summary>
	/// Commits like SetEquipId but keeps the category open.
	/// </summary>
	public void SetTrialEquipId() {
		if (curSelectionId < 0) {
			curSelectionId = 0;
		}
		selectScript.SetSelectionId(chooseRobotState, curSelectionId);
		Display();
	}

	/// <summary>
	/// Slot count of the stored booster, or 0 when no booster is stored or its entry is null.
	/// </summary>
	public int GetSlotCount() {
		int boosterId = selectScript.GetBoosterId();
		if (boosterId >= 0) {
			RobotSelection.AttrBooster attr = selectScript.GetAttrBooster(boosterId);
			if (attr != null) {
				return attr.slot;
			}
			else {
				return 0;
			}
		}
		else {
			return 0;
		}
	}
	
	/// <summary>
	/// Applies count equal rotations around the world up axis; dir true uses a positive angle.
	/// </summary>
	private void RotateStage(bool dir, float angle, int count) {
		for (int i = 0; i < count; ++i) {
			if (dir) {
				factoryStage.RotateAround(Vector3.up, angle);
			}
			else {
				factoryStage.RotateAround(Vector3.up, -angle);
			}
		}
	}
	
	public void ResetStage() {
		movingStage.animation.Play("map_factory_stage");
	}
	
	private IronSlaysMain mainScript;
	private bool loadedItem = false;
	
	private Loading[] loadingScript;
	
	/// <summary>
	/// Marks each saved part id as unlocked, list by list; a null or empty list is skipped.
	/// </summary>
	private void ProcessSavedList() {
		List<int> bodyList = mainScript.GetSavedList(IronSlaysMain.SavedType.BodyList);
		if (bodyList != null && bodyList.Count > 0) {
			foreach (int id in bodyList) {
				selectScript.GetAttrBody(id).SetEnabled();
			}
		}
		
		List<int> boosterList = mainScript.GetSavedList(IronSlaysMain.SavedType.BoosterList);
		if (boosterList != null && boosterList.Count > 0) {
			foreach (int id in boosterList) {
				selectScript.GetAttrBooster(id).SetEnabled();
			}
		}
		
		List<int> mainWeaponList = mainScript.GetSavedList(IronSlaysMain.SavedType.MainWeaponList);
		if (mainWeaponList != null && mainWeaponList.Count > 0) {
			foreach (int id in mainWeaponList) {
				selectScript.GetAttrMainWeapon(id).SetEnabled();
			}
		}
		
		List<int> subWeaponAList = mainScript.GetSavedList(IronSlaysMain.SavedType.SubWeaponAList);
		if (subWeaponAList != null && subWeaponAList.Count > 0) {
			foreach (int id in subWeaponAList) {
				selectScript.GetAttrSubWeaponA(id).SetEnabled();
			}
		}
		
		List<int> subWeaponBList = mainScript.GetSavedList(IronSlaysMain.SavedType.SubWeaponBList);
		if (subWeaponBList != null && subWeaponBList.Count > 0) {
			foreach (int id in subWeaponBList) {
				selectScript.GetAttrSubWeaponB(id).SetEnabled();
			}
		}
		
		List<int> coreList = mainScript.GetSavedList(IronSlaysMain.SavedType.CoreList);
		if (coreList != null && coreList.Count > 0) {
			foreach (int id in coreList) {
				selectScript.GetAttrCore(id).SetEnabled();
			}
		}
	}
	
	public void SetBuyState(BuyState state) {
		buyState = state;
	}

	public BuyState GetBuyState() {		
		return buyState;
	}
	
	/// <summary>
	/// Money purchases take effect at once: money is deducted, the id is saved and unlocked, and
	/// the price display is cleared. Item mall purchases only send a request here.
	/// </summary>
	public void BuyItem() {
		int id = GetCurSelectionId();
		
		if (CanBuy()) {
			if (IsBuyItem(id)) {
				// Repeats the money check already done by CanBuy before the deduction.
				if (mainScript.GetMoney() >= BuyMoney(id)) {
					mainScript.UpdateMoney(BuyMoney(id) * -1);
					mainScript.AddToList(GetSavedType(), id);
					moneyScript.UpdateNumber(mainScript.GetMoney());
					
					selectScript.SetItemEnabled(chooseRobotState, id);
					costScript.UpdateNumber(-1);
				}
			}
			else if (IsItemmallItem(id)) {
				PurchaseProduct(id);
			}
		}
	}
	
	/// <summary>
	/// Saved list for the open category, or Undefined when no category is open.
	/// </summary>
	private IronSlaysMain.SavedType GetSavedType() {
		switch (chooseRobotState) {
		case ChooseRobotState.Body:
			return IronSlaysMain.SavedType.BodyList;
		case ChooseRobotState.Booster:
			return IronSlaysMain.SavedType.BoosterList;
		case ChooseRobotState.MainWeapon:
			return IronSlaysMain.SavedType.MainWeaponList;
		case ChooseRobotState.SubWeaponA:
			return IronSlaysMain.SavedType.SubWeaponAList;
		case ChooseRobotState.SubWeaponB:
			return IronSlaysMain.SavedType.SubWeaponBList;
		case ChooseRobotState.Core:
			return IronSlaysMain.SavedType.CoreList;
		default:
			return IronSlaysMain.SavedType.Undefined;
		}
	}
	
	public IronSlaysMain.SavedType GetSavedType(ChooseRobotState state) {
		switch (state) {
		case ChooseRobotState.Body:
			return IronSlaysMain.SavedType.BodyList;
		case ChooseRobotState.Booster:
			return IronSlaysMain.SavedType.BoosterList;
		case ChooseRobotState.MainWeapon:
			return IronSlaysMain.SavedType.MainWeaponList;
		case ChooseRobotState.SubWeaponA:
			return IronSlaysMain.SavedType.SubWeaponAList;
		case ChooseRobotState.SubWeaponB:
			return IronSlaysMain.SavedType.SubWeaponBList;
		case ChooseRobotState.Core:
			return IronSlaysMain.SavedType.CoreList;
		default:
			return IronSlaysMain.SavedType.Undefined;
		}
	}
	
	/// <summary>
	/// Same totals as Display without loading models; only body, booster and core change the bars,
	/// so other categories use the stored ids for all three.
	/// </summary>
	private void UpdateBar(ChooseRobotState state, int id) {
		int bodyId = selectScript.GetBodyId();
		int boosterId = selectScript.GetBoosterId();
		int coreId = selectScript.GetCoreId();
		switch (state) {
		case ChooseRobotState.Body:
			bodyId = id;
			break;
		case ChooseRobotState.Booster:
			boosterId = id;
			break;
		case ChooseRobotState.Core:
			coreId = id;
			break;
		}
		
		int bodyArmor = 0;
		int bodyPower = 0;
		int bodySpeed = 0;
		int boosterSpeed = 0;
		int coreArmor = 0;
		int corePower = 0;
		int coreSpeed = 0;
		
		if (bodyId >= 0 && selectScript.attrBodyArray.Length >= bodyId + 1) {
			bodyArmor = selectScript.attrBodyArray[bodyId].armor;
			bodyPower = selectScript.attrBodyArray[bodyId].power;
			bodySpeed = selectScript.attrBodyArray[bodyId].speed;
		}

		if (boosterId >= 0 && selectScript.attrBoosterArray.Length >= boosterId + 1) {
			boosterSpeed = selectScript.attrBoosterArray[boosterId].speed;
		}
		
		if (coreId >= 0 && selectScript.attrCoreArray.Length >= coreId + 1) {
			coreArmor = selectScript.attrCoreArray[coreId].armor;
			corePower = selectScript.attrCoreArray[coreId].power;
			coreSpeed = selectScript.attrCoreArray[coreId].speed;
		}
		
		if (hpBarScript) {
			hpBarScript.SetMagnitude(bodyArmor + coreArmor);
		}
		if (spdBarScript) {
			spdBarScript.SetMagnitude(bodySpeed + boosterSpeed + coreSpeed);
		}
		if (powBarScript) {
			powBarScript.SetMagnitude(bodyPower + corePower);
		}
	}
	
	public void SetAutoAim(bool value) {
		selectScript.SetAutoAim(value);
	}
	
	public bool GetAutoAim() {
		return selectScript.GetAutoAim();
	}
	
	/// <summary>
	/// Returns the item mall index of the entry, or -1 when there is no ItemMallManager, the id is
	/// negative, or the index falls outside itemmallArray.
	/// </summary>
	public int getItemMallId(int selectionId) {
		if (itemMallScript) {
			int itemMallId = -1;
			if (selectionId >= 0) {
				switch (chooseRobotState) {
				case ChooseRobotState.Body:
					itemMallId = selectScript.GetAttrBody(selectionId).itemMallId;
					break;
				case ChooseRobotState.Booster:
					itemMallId = selectScript.GetAttrBooster(selectionId).itemMallId;
					break;
				case ChooseRobotState.MainWeapon:
					itemMallId = selectScript.GetAttrMainWeapon(selectionId).itemMallId;
					break;
				case ChooseRobotState.SubWeaponA:
					itemMallId = selectScript.GetAttrSubWeaponA(selectionId).itemMallId;
					break;
				case ChooseRobotState.SubWeaponB:
					itemMallId = selectScript.GetAttrSubWeaponB(selectionId).itemMallId;
					break;
				case ChooseRobotState.Core:
					itemMallId = selectScript.GetAttrCore(selectionId).itemMallId;
					break;
				}
			}
			if (itemMallId >= 0 && itemMallId < selectScript.itemmallArray.Length) {
				return itemMallId;
			}
		}
		return -1;
	}
	
	/// <summary>
	/// Sends a purchase request for the entry's product, built from the product prefix and the
	/// product identifier; returns false when any step is missing, including an empty identifier.
	/// </summary>
	public bool PurchaseProduct(int id) {
		if (itemMallScript) {
			int itemMallId = -1;
			if (id >= 0) {
				itemMallId = getItemMallId(id);
				if (itemMallId >= 0 && itemMallId < selectScript.itemmallArray.Length) {
					string productPrefix = ItemMallManager.productPrefix;
					
					RobotSelection.ItemMallProductProperty itemmallProductProperty = selectScript.itemmallArray[itemMallId];
					if (itemmallProductProperty.requestProductIdentifier.Length > 0) {
						string productIdentifier = productPrefix + itemmallProductProperty.requestProductIdentifier;
						Debug.Log("productionIdentifier: " + productIdentifier);
						itemMallScript.MsgRequestPurchase(productIdentifier);
						return true;
					}
					else {
						return false;
					}
				}
				else {
					return false;
				}
			}
			else {
				return false;
			}
		}
		else {
			return false;
		}
	}
	
	/// <summary>
	/// Expects "identifier,quantity"; an unparsable quantity becomes 0 through TryParse, and input
	/// without a comma is ignored.
	/// </summary>
	public void MsgReceiptValidate(string productIdAndQty) {
		char[] splitter = { ',' };
		string[] str = productIdAndQty.Split(splitter);
		if (str.Length >= 2) {
			int id;
			int.TryParse(str[1], out id);
			ProcessProductEffect(str[0], id, true);
		}
	}
	
	// produce ceffects when product is really purchased.
	public void MsgProductPurchased(string productIdAndQty) {
		// Same format as MsgReceiptValidate, passed on with the flag cleared.
		char[] splitter = { ',' };
		string[] str = productIdAndQty.Split(splitter);
		if (str.Length >= 2) {
			int id;
			int.TryParse(str[1], out id);
			ProcessProductEffect(str[0], id, false);
		}
	}
	
	public void MsgProductRefunded(string productIdAndQty) {
	}
	
	/// <summary>
	/// Finds the item mall index whose prefixed identifier matches, then applies its effect;
	/// identifiers outside the list do nothing.
	/// </summary>
	private void ProcessProductEffect(string productIdentifier, int qty, bool isValidateReceipt) {
		// check if productIdenfifier is IAP list
		int itemMallId = -1;
		for (int i = 0; i < selectScript.itemmallArray.Length; ++i) {
			if (productIdentifier.Equals(ItemMallManager.productPrefix + selectScript.itemmallArray[i].requestProductIdentifier)) {
				itemMallId = i;
				break;
			}
		}
		if (itemMallId >= 0) {
			// The two money products add 150000 to the money and refresh the money display.
			if (productIdentifier == (ItemMallManager.productPrefix + "money150000") ||
				productIdentifier == (ItemMallManager.productPrefix + "buymoney150000")) {
				mainScript.UpdateMoney(150000);
				moneyScript.UpdateNumber(IronSlaysMain.money);
				mainScript.UpdateItemmallCount();
			}
			else {
				// Other products unlock every special item whose id equals the matched index,
				// saving each one and enabling it in its own category.
				List<RobotSelection.SpecialItem> itemList = selectScript.GetMallItemList();
				for (int i = 0; i < itemList.Count; ++i) {
					if (itemList[i].id == itemMallId) {
						mainScript.AddToList(itemList[i].state, itemList[i].itemId);
						selectScript.SetItemEnabled(selectScript.GetRobotState(itemList[i].state), itemList[i].itemId);
						mainScript.UpdateItemmallCount();
					}
				}
			}
		}
	}

	ItemMallManager itemMallScript;
	
	/// <summary>
	/// Switches the clip only when it differs, then Play restarts it from the beginning; unknown
	/// types and a missing AudioSource play nothing.
	/// </summary>
	void PlaySound(string type) {
		if (type == "Map") {
			if (audio) {
				if (audio.clip != audioMap) {
					audio.clip = audioMap;
				}
				audio.Play();
			}
		}
		else if (type == "Gear") {
			if (audio) {
				if (audio.clip != audioGear) {
					audio.clip = audioGear;
				}
				audio.Play();
			}
		}
		else if (type == "MovingCam") {
			if (audio) {
				if (audio.clip != audioMovingCam) {
					audio.clip = audioMovingCam;
				}
				audio.Play();
			}
		}
	}
	
	/// <summary>
	/// Level loading is allowed only when the item mall reports its shop is idle.
	/// </summary>
	public bool CanLoadGameLevel() {
		return itemMallScript.GetShopIdle();
	}

	int curAchDisplayId;
	/// <summary>
	/// Ignored outside the Achievement state.
	/// </summary>
	private void SetAchDisplayId(int id) {
		if (factoryState == FactoryState.Achievement) {
			curAchDisplayId = id;
			UpdateAchDisplaySlot();
		}
	}
	
	/// <summary>
	/// Pages with wrap: next from the last entry goes to 0, and previous from 0 goes to the last
	/// entry.
	/// </summary>
	private void SetCurAchDisplayId(bool next) {
		PlaySound("Gear");
		
		if (next) {
			if (curAchDisplayId + 1 < selectScript.GetAchievementArray().Length) {
				curAchDisplayId++;
			}
			else {
				curAchDisplayId = 0;
			}
		}
		else {
			if (curAchDisplayId - 1 >= 0) {
				curAchDisplayId--;
			}
			else {
				curAchDisplayId = selectScript.GetAchievementArray().Length - 1;
			}
		}
		UpdateAchDisplaySlot();
	}
	
	/// <summary>
	/// Example with five achievements and current 0: indexes become [4, 0, 1]; with current 4 they
	/// become [3, 4, 0].
	/// </summary>
	private void UpdateAchDisplaySlot() {
		RobotSelection.AchievementProperty[] property = selectScript.GetAchievementArray();
		int[] indexes = new int[achDisplaySlots.Length];
		
		indexes[1] = curAchDisplayId;
		
		if (indexes[1] - 1 < 0) {
			indexes[0] = property.Length-1;
		}
		else {
		    indexes[0] = indexes[1] - 1;
		}
        if (indexes[1] + 1 >= property.Length) {
			indexes[2] = 0;
        }
        else {
	        indexes[2] = curAchDisplayId + 1;
        }
        
		for (int i = 0; i < achDisplaySlots.Length; ++i) {
			AchDisplaySlot script = achDisplaySlots[i].GetComponent("AchDisplaySlot") as AchDisplaySlot;
			if (script) {
				script.SetAchDisplay(indexes[i]);
			}
		}
	}
	
	/// <summary>
	/// Returns null for ids at or beyond the array length.
	/// </summary>
	public RobotSelection.AchievementProperty GetAchievementProperty(int id) {
		RobotSelection.AchievementProperty[] property = selectScript.GetAchievementArray();
		if (id < property.Length) {
			return property[id];
		}
		return null;
	}
	
	public bool GetAchieved(int id) {
		return mainScript.GetAchieved(id);
	}
	
	/// <summary>
	/// Forwards to ItemMallManager when it is present.
	/// </summary>
	public void restoreCompleteTransaction() {
		if (itemMallScript != null) {
			itemMallScript.MsgRestoreCompleteTransaction();
		}
	}
	
	public void requestPurchase(string productIdentifier) {
		if (itemMallScript != null) {
			itemMallScript.MsgRequestPurchase(productIdentifier);
		}
	}
}
