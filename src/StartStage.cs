/*
 * Runs one stage: it builds the player robot from chosen parts, holds the shared stage state and
 * mob bookkeeping in static fields, and moves between scenes. Awake enters Loading and hides the
 * joysticks. Start spawns the body, attaches booster, weapons and core according to the booster's
 * slot count, then adds the shooting components. Update shows the battle-start screen and after
 * three seconds switches to Start. Other scripts drive the rest through SetStageState, Restart,
 * Quit and UpdateKill; spawners gate on CanSpawnMob, and mobs register in activeMobs for
 * EffectMob's area hits.
 */
using UnityEngine;
using System.Collections;

public class StartStage : MonoBehaviour 
{
	public enum BuffType
	{
		Undefined = -1,
		CoolDown = 0,
		Explode = 1,
		FirePower = 2,
	};
	
	public enum StageState
	{
		Undefined = 0,
		Loading = 1,
		Start = 2,
		Pause = 3,
		Restart = 4,
		Quit = 5,
		GameOver = 6,
		End = 7,
		LoadFactory = 8,
	};
	
	/// <summary>
	/// Shared by every script in the scene; SpawnWave spawns only while this is Start.
	/// </summary>
	public static StageState stageState;
	/// <summary>
	/// Time the current state began; Update measures the three-second intro from it.
	/// </summary>
	public static float stageTime;
	/// <summary>
	/// Time scale saved by PauseGame and restored by ResumeGame.
	/// </summary>
	public static float curTimeScale = 1;
	
	/// <summary>
	/// When set, the inspector ids below replace the choices stored in RobotSelection.
	/// </summary>
	public bool useLocalInput;
	public RobotSelection.AchMapType mapType;
	
	public GameObject slot1;
	public GameObject slot2;
	public GameObject displayScore;
	private GameObject booster;
	private GameObject gun;
	private GameObject shoulderGun;
	private GameObject shoulderGun_R;
	private GameObject sword;
	
	public GameObject robotSelection;
	public GameObject ironSlaysMain;
	
	//local setting
	public int bodyId;
	public int boosterId;
	public int mainWeaponId;
	public int subWeaponAId;
	public int subWeaponBId;
	public int coreId;
		 
	//atk limit
	public int maxMobCount;
	/// <summary>
	/// Compared against maxCount by CanSpawnMob; OnEnable sets it to 0 and RemoveMob lowers it.
	/// </summary>
	public static int mobCount;
	public static int maxCount;
	public static int mobCounter;
	/// <summary>
	/// Keys are mob objects and values are true; EffectMob only hits entries whose value is true.
	/// </summary>
	public static Hashtable activeMobs;
	
	private GameObject curPlayer;
	private RobotSelection robotScript;
	private IronSlaysMain ironSlaysMainScript;
	private GUITexture[] battleStartScene;
	private GUITexture[] stickTextures;
	private PlayerScores playerScoresScript;
	/// 0:LoadingTitle 1:LoadingBg
	private Loading[] loadingScript;
	
	private void Awake()
	{
		// Copies the inspector limit into the static field that CanSpawnMob reads.
		maxCount = maxMobCount;
		// The capacity is only a sizing hint; the table grows past it if needed.
		activeMobs = new Hashtable(maxMobCount + 2);
		StartStage.stageState = StartStage.StageState.Loading;
		StartStage.stageTime = Time.time;
		
		GameObject battleStartObject = GameObject.Find("BattleStartScene");
		if(battleStartObject)
		{
			this.battleStartScene = battleStartObject.transform.GetComponentsInChildren<GUITexture>();
		}
		
		GameObject joystickObject = GameObject.Find("DualJoysticks");
		if(joystickObject)
		{
			this.stickTextures = joystickObject.transform.GetComponentsInChildren<GUITexture>();
		}
		
		// Joysticks stay hidden during the intro; Update re-enables them when the stage starts.
		if(this.stickTextures != null && this.stickTextures.Length > 0)
		{
			foreach(GUITexture stickTexture in this.stickTextures)
			{
				stickTexture.enabled = false;
			}
		}
	}

	// Use this for initialization
	private void Start () 
	{
		// Reuses an existing object tagged RobotSelection, otherwise instantiates the prefab;
		// IronSlaysMain below is found the same way.
		GameObject robotSelectionObject = GameObject.FindWithTag("RobotSelection");
		if(!robotSelectionObject)
		{
			GameObject tempRobotSelection = Instantiate(this.robotSelection) as GameObject;
			this.robotScript = tempRobotSelection.GetComponent("RobotSelection") as RobotSelection;
		}
		else
		{
			this.robotScript = robotSelectionObject.GetComponent("RobotSelection") as RobotSelection;
		}
		
		GameObject ironSlaysMainObject = GameObject.FindGameObjectWithTag("IronSlaysMain"); 
		if(!ironSlaysMainObject)
		{
			GameObject tempIronSlaysMain = Instantiate(this.ironSlaysMain) as GameObject;
			this.ironSlaysMainScript = tempIronSlaysMain.GetComponent("IronSlaysMain") as IronSlaysMain;
		}
		else
		{
			this.ironSlaysMainScript = ironSlaysMainObject.GetComponent("IronSlaysMain") as IronSlaysMain;
		}
		
		// Removes any leftover object tagged Player before a new body is spawned.
		GameObject alreadySpawned = GameObject.FindGameObjectWithTag("Player");
		if(alreadySpawned)
		{
			Destroy(alreadySpawned);
		}

		// Each part id falls back to -1, and any id below 0 leaves that part out.
		int tmpBodyId = -1;
		if(this.useLocalInput)
		{
			tmpBodyId = this.bodyId;
		}
		else
		{
			tmpBodyId = this.robotScript.GetBodyId();
		}
		
		if(tmpBodyId >= 0)
		{
			RobotSelection.AttrBody tempBody = robotScript.GetAttrBody(tmpBodyId);
			if(tempBody != null && tempBody.body)
			{
				// The body is spawned at a fixed point above the origin.
				this.curPlayer = Instantiate(tempBody.body, new Vector3(0, 1.716798F, 0), Quaternion.identity) as GameObject;
			}
		}

		if(this.curPlayer)
		{
			Player tempPlayer = this.curPlayer.GetComponent("Player") as Player;

			if(tmpBodyId >= 0)
			{
				// Body stats are added first; booster speed and core stats are added on top of
				// them.
				RobotSelection.AttrBody tempBody = robotScript.GetAttrBody(tmpBodyId);
				if(tempBody != null && tempPlayer) {
					tempPlayer.AddArmor(tempBody.armor);
					tempPlayer.AddSpeed(tempBody.speed);
					tempPlayer.AddPower(tempBody.power);
				}
			}
			
			// The booster's slot value gates the extras: 1 allows sub-weapon A, 2 adds B, 3 adds
			// the core. A booster with slot 2 fits A and B but skips the core, and with no booster
			// this stays 0 and none are fitted.
			int slotCount = 0;
			int tmpBoosterId = -1;
			if(this.useLocalInput)
			{
				tmpBoosterId = this.boosterId;
			}
			else
			{
				tmpBoosterId = this.robotScript.GetBoosterId();
			}
			if(tmpBoosterId >= 0)
			{
				RobotSelection.AttrBooster tempBooster = this.robotScript.GetAttrBooster(tmpBoosterId);
				if(tempBooster != null)
				{
					LoadBooster(tempBooster.booster);
					slotCount = tempBooster.slot;
					if(tempPlayer) {
						tempPlayer.AddSpeed(tempBooster.speed);
					}
				}
			}
			
			int tmpMainWeaponId = -1;
			if(this.useLocalInput)
			{
				tmpMainWeaponId = this.mainWeaponId;
			}
			else
			{
				tmpMainWeaponId = this.robotScript.GetMainWeaponId();
			}
			if(tmpMainWeaponId >= 0)
			{
				RobotSelection.AttrMainWeapon tempMainWeapon = this.robotScript.GetAttrMainWeapon(tmpMainWeaponId);
				if(tempMainWeapon != null)
				{
					LoadMainWeapon(tempMainWeapon.gun, tempMainWeapon.gunProperty);
					// The main weapon entry also carries the sword with its range and power, which
					// Player keeps for LoadShooting.
					LoadSword(tempMainWeapon.swordProperty.sword);
					tempPlayer.SetSwordAttackRange(tempMainWeapon.swordProperty.attackRange);
					tempPlayer.SetSwordPower(tempMainWeapon.swordProperty.power);
				}
			}
			
			int tmpSubWeaponAId = -1;
			if(this.useLocalInput)
			{
				tmpSubWeaponAId = this.subWeaponAId;
			}
			else
			{
				tmpSubWeaponAId = this.robotScript.GetSubWeaponAId();
			}
			if(slotCount >= 1 && tmpSubWeaponAId >= 0)
			{
				RobotSelection.AttrSubWeaponA tempSubWeaponA = this.robotScript.GetAttrSubWeaponA(tmpSubWeaponAId);
				if(tempSubWeaponA != null)
				{
					LoadSubWeaponA(tempSubWeaponA.subWeapon, tempSubWeaponA.gunProperty);
				}
			}
			
			int tmpSubWeaponBId = -1;
			if(this.useLocalInput)
			{
				tmpSubWeaponBId = this.subWeaponBId;
			}
			else
			{
				tmpSubWeaponBId = this.robotScript.GetSubWeaponBId();
			}
			if(slotCount >= 2 && tmpSubWeaponBId >= 0)
			{
				RobotSelection.AttrSubWeaponB tempSubWeaponB = this.robotScript.GetAttrSubWeaponB(tmpSubWeaponBId);
				if(tempSubWeaponB != null)
				{
					LoadSubWeaponB(tempSubWeaponB.subWeapon, tempSubWeaponB.gunProperty);
				}
			}
			
			int tmpCoreId = -1;
			if(this.useLocalInput)
			{
				tmpCoreId = this.coreId;
			}
			else
			{
				tmpCoreId = this.robotScript.GetCoreId();
			}
			if(slotCount >= 3 && tmpCoreId >= 0)
			{
				RobotSelection.AttrCore tempCore = this.robotScript.GetAttrCore(tmpCoreId);
				if(tempCore != null)
				{
					if(tempPlayer) {
						tempPlayer.AddSpeed(tempCore.speed);
						tempPlayer.AddPower(tempCore.power);
						tempPlayer.AddArmor(tempCore.armor);
					}
				}
			}
			
			// Runs after every weapon is loaded, since it hands the gun, shoulder guns and sword
			// stored in fields to the new components.
			LoadShooting();
			
			if(this.robotScript.GetAutoAim() == true)
			{
				LoadAutoAim();
			}
		}
		else
		{
			Debug.Log ("player spawned");
		}

		// Score is a static on Player, so it is reset here and in OnDestroy rather than kept
		// between stages.
		Player.score = 0;

		if(this.displayScore) {
			DisplayNumbers tempDisplay = this.displayScore.GetComponent("DisplayNumbers") as DisplayNumbers;
			if(tempDisplay) {
				tempDisplay.UpdateNumber(Player.score);
			}
		}
		
		GameObject tempPlayerScores = GameObject.FindGameObjectWithTag("PlayerScores");
		if(tempPlayerScores) {
			this.playerScoresScript = tempPlayerScores.GetComponent("PlayerScores") as PlayerScores;
			this.playerScoresScript.UpdateScore();
		}
		
		GameObject tempLoadingTitle = GameObject.Find("LoadingTitle");
		// Both slots stay null when their objects are missing, and every loop over this array
		// checks each entry.
		this.loadingScript = new Loading[2];
		if(tempLoadingTitle) {
			this.loadingScript[0] = tempLoadingTitle.GetComponent("Loading") as Loading;
		}
		GameObject tempLoadingBg = GameObject.Find("LoadingBg");
		if(tempLoadingBg) {
			this.loadingScript[1] = tempLoadingBg.GetComponent("Loading") as Loading;
		}
		
	}
	
	private void OnDestroy()
	{
		Player.score = 0;
	}
	
	// Update is called once per frame
	private void Update () 
	{
		if(StartStage.stageState == StartStage.StageState.Loading) 
		{	
			// Shows the battle-start images once time has moved past stageTime; this repeats every
			// frame until the switch below.
			if(Time.time > StartStage.stageTime && this.battleStartScene != null && this.battleStartScene.Length > 0)
			{
				foreach(GUITexture tempUI in this.battleStartScene)
				{
					tempUI.enabled = true;
				}
			}
			
			// Three seconds after Loading began, the intro is hidden, the joysticks appear and the
			// state becomes Start, which also restarts stageTime.
			if(Time.time > (StartStage.stageTime) + 3.0F) 
			{
				if(this.battleStartScene != null && this.battleStartScene.Length > 0)
				{
					foreach(GUITexture tempUI in this.battleStartScene)
					{
						tempUI.enabled = false;
					}
				}
				
				if(this.stickTextures != null && this.stickTextures.Length > 0)
				{
					foreach(GUITexture stickTexture in this.stickTextures)
					{
						stickTexture.enabled = true;
					}
				}
				
				StartStage.stageState = StartStage.StageState.Start;
				StartStage.stageTime = Time.time;
				if(this.curPlayer) {
					// The camera is told the stage has started and has no target yet.
					CameraRelativeControl camControl= this.curPlayer.GetComponent("CameraRelativeControl") as CameraRelativeControl;
					camControl.SetStageState("Start");
					camControl.SetHasTarget(false);
				}
			}
		}
	}
	
	public void PauseGame()
	{
		// Saves the current scale so ResumeGame restores it; a scale of 0.5 before pausing comes
		// back as 0.5. When pausing goes through SetStageState it only happens from Start, so a
		// second pause does not save 0 here.
		StartStage.curTimeScale = Time.timeScale;
		Time.timeScale = 0;
	}
	
	public void ResumeGame()
	{
		Time.timeScale = StartStage.curTimeScale;
	}
	
	public void LoadBooster(GameObject newBooster)
	{
		// A null prefab leaves the current booster as it is.
		if(newBooster) {
			if(this.booster) {
				this.booster = null;
			}
			if(this.curPlayer) {
				Transform waist = this.curPlayer.transform.Find("Bip001/Bip001 Pelvis/Bip001 Spine");
				Transform boosterTip = this.curPlayer.transform.Find("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Z Booster");
				// Placed at the booster tip but parented to the spine, so it follows the body.
				this.booster = Instantiate(newBooster, boosterTip.position, boosterTip.rotation) as GameObject;
				Booster tempBoosterScript = this.booster.GetComponent("Booster") as Booster;
				tempBoosterScript.SetOwner(this.curPlayer);
				this.booster.transform.parent = waist;
		}
		}
	}
	
	public void LoadMainWeapon(GameObject newMainWeapon, RobotSelection.GunAttrProperty gunProperty)
	{
		//weapon(W1)
		if(newMainWeapon) {
			if(this.gun) {
				this.gun = null;
		}
			if(this.curPlayer) {
				Transform attachPoint = this.curPlayer.transform.Find("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Neck/Bip001 R Clavicle/Bip001 R UpperArm/Bip001 R Forearm/Bip001 R Hand");
				Transform gunTip = this.curPlayer.transform.Find("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Neck/Bip001 R Clavicle/Bip001 R UpperArm/Bip001 R Forearm/Bip001 R Hand/GunTip01");

				// Positioned at the right hand with the rotation of GunTip01, then parented to the
				// hand.
				this.gun = Instantiate(newMainWeapon, attachPoint.position, gunTip.rotation) as GameObject;
				this.gun.transform.parent = attachPoint;
				Transform firingEffect = this.gun.transform.FindChild("Fire");
				// The Fire child's renderer is hidden at load.
				if(firingEffect && firingEffect.gameObject.renderer)
				{
					firingEffect.gameObject.renderer.enabled = false;
				}
			}
			// The stored gun's Gun component receives the attribute set chosen with the weapon.
			Gun gunScript = this.gun.GetComponent("Gun") as Gun;
			if(gunScript) {
				gunScript.SetGunAttrProperty(gunProperty);
			}
		}
	}
		
	public void LoadSword(GameObject newSword)
	{
		//body attr (W2)
		if(newSword) {
			if(this.sword) {
				this.sword = null;
			}
			if(this.curPlayer) {
				Transform attachPoint = this.curPlayer.transform.Find("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Neck/Bip001 L Clavicle/Bip001 L UpperArm/Bip001 L Forearm");
				this.sword = Instantiate(newSword, attachPoint.position, attachPoint.rotation) as GameObject;
				this.sword.transform.parent = attachPoint;
				
				Player tempPlayer = this.curPlayer.GetComponent("Player") as Player;
				// Player keeps the sword reference, and the sword learns its owner so its trails
				// follow the owner's attack animation.
				tempPlayer.SetSword(this.sword);
				
				Sword tempSword = this.sword.GetComponent("Sword") as Sword;
				if(tempSword) {
					tempSword.SetOwner(this.curPlayer);
				}
			}
		}
	}
	
	public void LoadSubWeaponA(GameObject newSubWeaponA, RobotSelection.GunAttrProperty gunProperty)
	{
		//shoulder-gun left unselected(Q)
		if(newSubWeaponA) {
			if(this.shoulderGun) {
				this.shoulderGun = null;
			}
			if(this.curPlayer) {
				Transform spine = this.curPlayer.transform.Find("Bip001/Bip001 Pelvis/Bip001 Spine");
				Transform neckLeftTip = this.curPlayer.transform.Find("Bip001/Bip001 Pelvis/Bip001 Spine/ShouldergunL");
				// The left shoulder gun is placed at ShouldergunL but parented to the spine.
				this.shoulderGun = Instantiate(newSubWeaponA, neckLeftTip.position, neckLeftTip.rotation) as GameObject;
				this.shoulderGun.transform.parent = spine;
				Transform firingEffect = this.shoulderGun.transform.FindChild("GunFire");
				if(firingEffect && firingEffect.gameObject.renderer)
				{
					firingEffect.gameObject.renderer.enabled = false;
				}
			}
			Gun gunScript = this.shoulderGun.GetComponent("Gun") as Gun;
			if(gunScript) {
				gunScript.SetGunAttrProperty(gunProperty);
			}
		}
	}
	
	public void LoadSubWeaponB(GameObject newSubWeaponB, RobotSelection.GunAttrProperty gunProperty)
	{
		//shoulder-gun right unselected(E)
		if(newSubWeaponB) {
			if(this.shoulderGun_R) {
				this.shoulderGun_R = null;
			}
			if(this.curPlayer) {
				Transform spine = this.curPlayer.transform.Find("Bip001/Bip001 Pelvis/Bip001 Spine");
				Transform neckRightTip = this.curPlayer.transform.Find("Bip001/Bip001 Pelvis/Bip001 Spine/ShouldergunR");
				// Mirrors LoadSubWeaponA on the right side, using ShouldergunR and the
				// shoulderGun_R field.
				this.shoulderGun_R = Instantiate(newSubWeaponB, neckRightTip.position, neckRightTip.rotation) as GameObject;
				this.shoulderGun_R.transform.parent = spine;
				Transform firingEffect = this.shoulderGun_R.transform.FindChild("GunFire");
				if(firingEffect && firingEffect.gameObject.renderer)
				{
					firingEffect.gameObject.renderer.enabled = false;
				}
			}
			Gun gunScript = this.shoulderGun_R.GetComponent("Gun") as Gun;
			if(gunScript) {
				gunScript.SetGunAttrProperty(gunProperty);
			}
		}
	}

	private void LoadShooting()
	{
		if(this.curPlayer)
		{
			// These components are added at runtime, so they exist only on a player built by
			// Start.
			ShoulderGunShooting shootLeft = this.curPlayer.AddComponent<ShoulderGunShooting>();
			ShoulderGunRShooting shootRight = this.curPlayer.AddComponent<ShoulderGunRShooting>();
			Wielding wield = this.curPlayer.AddComponent<Wielding>();
			Shooting shoot = this.curPlayer.AddComponent<Shooting>();
			Player tempPlayer = this.curPlayer.GetComponent("Player") as Player;
			
			// The firing stick and sword stats come from Player, which Start filled from the main
			// weapon.
			shoot.SetFiringStick(tempPlayer.GetRStick());
			wield.SetPower(tempPlayer.GetSwordPower());
			wield.SetAttackRange(tempPlayer.GetSwordAttackRange());
			shootLeft.SetSlot(this.slot1);
			shootRight.SetSlot(this.slot2);
			
			if(this.gun) {
				shoot.ChangeGun(this.gun);
			}
			if(this.shoulderGun) {
				shootLeft.ChangeShoulderGun(this.shoulderGun);
			}
			if(this.shoulderGun_R) {
				shootRight.ChangeShoulderGun(this.shoulderGun_R);
			}
			if(this.sword) {
				wield.SetSword(this.sword);
			}
		}
	}
	
	public void SetStageState(StartStage.StageState newState)
	{
		// Moving to Start from Pause, Restart or Quit restores the saved time scale; coming from
		// Loading, the scale was never changed.
		if(newState == StartStage.StageState.Start) 
		{
			if(StartStage.stageState == StartStage.StageState.Pause ||
				StartStage.stageState == StartStage.StageState.Restart ||
				StartStage.stageState == StartStage.StageState.Quit)
			{
				ResumeGame();
			}
		}
		else if(newState == StartStage.StageState.Pause)
		{
			// Pausing is ignored unless the stage is running, which keeps curTimeScale from being
			// saved as 0.
			if(StartStage.stageState != StartStage.StageState.Start)
			{
				return;
			}
			
			PauseGame();
		}
		
		StartStage.stageState = newState;
		
		// Game over reports the final score and the per-map result, with the auto-aim flag, to
		// IronSlaysMain.
		if(StartStage.stageState == StartStage.StageState.GameOver)
		{
			bool newAutoAim = this.robotScript.GetAutoAim();
			this.ironSlaysMainScript.UpdateScore(Player.score);
			this.ironSlaysMainScript.UpdateStageScore(this.mapType, newAutoAim, Player.score);
			this.ironSlaysMainScript.UpdateGameOver();
		}
		else if(StartStage.stageState == StartStage.StageState.End)
		{
			foreach(Loading tempLoading in this.loadingScript) {
				if(tempLoading) {
					tempLoading.SetDisplay(true);
				}
			}
			
			//go to the main scene
			IronSlaysMain.isGameOvered = true;
			// Scene 0 is the main scene. This object and the IronSlaysMain and RobotSelection
			// objects are destroyed, so the next stage's Start creates fresh ones.
			Application.LoadLevel(0);
			Destroy(this.gameObject);

			GameObject alreadyCreated = GameObject.FindGameObjectWithTag("IronSlaysMain");
			if(alreadyCreated) {
				Destroy(alreadyCreated);		
			}
			
			GameObject alreadyCreated2 = GameObject.FindGameObjectWithTag("RobotSelection");
			if(alreadyCreated2) {
				Destroy(alreadyCreated2);
			}
		}
	}
	
	public void Restart()
	{
		// Acts only after SetStageState has set Restart, so the call order is
		// SetStageState(Restart) and then Restart.
		if(StartStage.stageState == StartStage.StageState.Restart)
		{
			if(this.ironSlaysMainScript) {
				this.ironSlaysMainScript.UpdateScore(Player.score);
				this.ironSlaysMainScript.UpdateStopGame();
			}
			
			foreach(Loading tempLoading in this.loadingScript) {
				if(tempLoading) {
					tempLoading.SetDisplay(true);
				}
			}
			
			DontDestroyOnLoad(this.robotSelection);
			//go to a specific scene
			if(this.mapType > RobotSelection.AchMapType.Undefined && this.mapType < RobotSelection.AchMapType.Count)
			{
				Application.LoadLevel((int)this.mapType);
			}
			else
			{
				IronSlaysMain.isGameOvered = true;
				Application.LoadLevel(0);
			}
					
			// Time.timeScale carries across scene loads, so the saved scale is restored here.
			ResumeGame();
		}
	}
	
	public void Quit()
	{
		// Same guard as Restart: call SetStageState(Quit) first.
		if(StartStage.stageState == StartStage.StageState.Quit) 
		{
			if(this.ironSlaysMainScript) {
				this.ironSlaysMainScript.UpdateScore(Player.score);
				this.ironSlaysMainScript.UpdateStopGame();
			}
			foreach(Loading tempLoading in this.loadingScript) {
				if(tempLoading) {
					tempLoading.SetDisplay(true);
				}
			}
			
			//go to the main scene
			Application.LoadLevel(0);
			ResumeGame();
			Destroy(this.gameObject);

			GameObject alreadyCreated = GameObject.FindGameObjectWithTag("IronSlaysMain");
			if(alreadyCreated) {
				Destroy(alreadyCreated);		
			}
			
			GameObject alreadyCreated2 = GameObject.FindGameObjectWithTag("RobotSelection");
			if(alreadyCreated2) {
				Destroy(alreadyCreated2);
			}
		}
	}
	
	public StageState GetStageState()
	{
		return StartStage.stageState;
	} 
	
	public void UpdateKill(RobotSelection.AchMethodType methodType, RobotSelection.AchTargetType targetType, int score)
	{
		if(this.ironSlaysMainScript)
		{
			// Each kill is recorded against this stage's map type, along with how it was made and
			// what was hit.
			this.ironSlaysMainScript.UpdateKillRecord(this.mapType, methodType, targetType);
		}
		
		// Score is capped at IronSlaysMain.MAX_MONEY: with a cap of 1000, a score of 990 plus 20
		// becomes 1000 rather than 1010.
		if(Player.score + score > IronSlaysMain.MAX_MONEY) {
			Player.score = IronSlaysMain.MAX_MONEY;
		}
		else {
			Player.score += score;
		}

		if(this.displayScore) {
			DisplayNumbers tempDisplay = this.displayScore.GetComponent("DisplayNumbers") as DisplayNumbers;
			if(tempDisplay) {
				tempDisplay.UpdateNumber(Player.score);
			}
		}
	}
	
	private void LoadAutoAim()
	{
		if(this.curPlayer) {
			this.curPlayer.AddComponent<AutoAim>();
			CameraRelativeControl camControl= this.curPlayer.GetComponent("CameraRelativeControl") as CameraRelativeControl;
			// The camera is switched to auto-aim and starts with no target.
			camControl.SetAutoAim(true);
			camControl.SetHasTarget(false);
			Debug.Log("LoadAutoAim: true");
		}
	}
	
	public static bool CanSpawnMob()
	{
		// The check is strictly greater: with maxCount 10, spawning is allowed while mobCount is 0
		// to 9 and refused at 10.
		if(StartStage.maxCount > StartStage.mobCount)
		{
			return true;
		}
		
		return false;
	}
	
	public static void AddMob(GameObject mob)
	{
		// Hashtable.Add throws if the same mob is added twice.
		StartStage.activeMobs.Add(mob, true);
	}
	
	public static void RemoveMob(GameObject mob)
	{
		if(StartStage.activeMobs.ContainsKey(mob))
		{
			StartStage.activeMobs.Remove(mob);
		}
		// The counter drops even when the mob was not in the table.
		--StartStage.mobCount;
	}
	
	public static void EffectMob(GameObject sourceChar, Vector3 pos, float range, float power)
	{
		foreach(DictionaryEntry pair in StartStage.activeMobs)
		{
			if((bool)(pair.Value) == true)
			{
				GameObject mob = (GameObject)(pair.Key);
				// Squared distances avoid a square root: range 5 gives 25, so a mob 4 away (16) is
				// hit and one exactly 5 away is not.
				if(mob && Vector3.SqrMagnitude(pos - mob.transform.position) < (range * range))
				{
					Mob01 mobScript = mob.GetComponent<Mob01>();
					if(mobScript)
					{
						// Power is truncated to an int, so 7.9 deals 7, and the hit is reported
						// with the Gun method type.
						mobScript.HitBy(sourceChar, (int)power, RobotSelection.AchMethodType.Gun);
					}
				}
			}
		}
	}
	
	private void OnEnable()
	{
		// OnEnable runs after Awake and before Start, so each stage begins counting mobs from 0.
		mobCount = 0;
		Debug.Log("reset mobCount: " + mobCount);
	}
	
	void OnApplicationPause(bool bPause)
	{
		// Losing focus pauses through SetStageState, which does nothing unless the stage is in
		// Start; resuming is left to other callers.
		if(bPause == true)
		{
			SetStageState(StartStage.StageState.Pause);
		}
	}
}
