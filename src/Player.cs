/*
 * Controls the player robot, with lives, score and kill count held in static fields. Awake links
 * the joysticks and camera and creates the hit and destroy effects as inactive children. Start
 * copies armor into lives. GetHit, called by mobs on contact, takes a life and enters Hit. Update
 * turns Hit into Invincible, blinking the renderers for invincibleTime before returning to Normal;
 * at zero lives it explodes and, 0.2 s later, destroys the player and sets the stage to GameOver.
 * Picked-up items call SetBuff, which replaces any active buff, and Update clears a buff once its
 * time runs out.
 */
using UnityEngine;
using System.Collections.Generic;

public class Player : MonoBehaviour {
	
	public enum State{
		Normal = 0,
		Hit = 1,
		Invincible = 2,
		Destroyed = 3,
		Vanished = 4,
		Finished = 5
	}

	/// <summary>
	/// This is static, so it is shared by every instance. Start, SetArmor and AddArmor overwrite it
	/// from armor.
	/// </summary>
	public static int lives = 5;
	public static int score = 0;
	public static int killed=0;

	/// <summary>
	/// These stay 0 until the Set or Add methods are called.
	/// </summary>
	int power;
	int armor;
	int speed;
	
	int swordPower;
	float swordAttackRange;

	public float invincibleTime = 3.0f;
	
	public GameObject hitEffect;
	public GameObject DestroyEffect;
	
	StartStage.BuffType buff;
    float buffStartTime;
    GameObject curBuffObject;
    float curBuffTime;
    float curBuffValue;
    
	/// <summary>
	/// Starts as Normal, the enum's zero value. stateStartTime is set only through SetState.
	/// </summary>
	State state;
    float stateStartTime;
    
    HpCell[] hpCells;
	GameObject leftJ;
	GameObject rightJ;
	
	StartStage stageScript;
	public static string attack_anim = "Attack_Sword";
	GameObject sword;
	
    AnimationController animController;
    
    /// <summary>
    /// Holds the renderers that blink during invincibility; weapon and effect renderers are left
    /// out in Start.
    /// </summary>
    List<Renderer> charRenderers;
    Projector[] projectors;
    float lastMaskTime;
    
    GameObject hitObject;
    GameObject explodeObject;
   	
    // Use this for initialization
    void Awake () {

        charRenderers = new List<Renderer>();
        // Layer 1 lets the sword attack play over the base-layer animations.
        animation["Attack_Sword"].layer = 1;
        
        buff = StartStage.BuffType.Undefined;
        buffStartTime = 0;
        
        FindHpBar();
        CameraRelativeControl camControl = (CameraRelativeControl)gameObject.GetComponent("CameraRelativeControl");
        leftJ = GameObject.Find("LeftJoystick");
        if(leftJ){
            Joystick movJStick = (Joystick)leftJ.GetComponent("Joystick");
            camControl.SetMovJoystick(movJStick);
        }
        
        rightJ=GameObject.Find("RightJoystick");
        if(rightJ){
            Joystick rotJStick = (Joystick)rightJ.GetComponent("Joystick");
            camControl.SetRotJoystick(rotJStick);
        }
        
        GameObject camPivotObj = GameObject.Find("CameraPivot");
        if(camPivotObj){
			camControl.SetCamPivot(camPivotObj.transform);
			FollowTransform ftScript = (FollowTransform)camPivotObj.GetComponent("FollowTransform");
			ftScript.SetTarget(transform);
        }
        
        Transform camera = GameObject.Find("Main Camera").transform;
        if(camera){
			camControl.SetCamTransform(camera);
        }
        
        if(hitEffect){
        	// The hit and destroy effects are created once and parented to the player. GetHit
        	// activates the hit effect, and GetDestroyed detaches the destroy effect.
        	hitObject = Instantiate(hitEffect, transform.position, transform.rotation) as GameObject;
        	hitObject.transform.parent = transform;
        }
        
        if(DestroyEffect){
        	explodeObject = Instantiate(DestroyEffect, transform.position, transform.rotation) as GameObject;
    		explodeObject.transform.parent = transform;
        }
    }
    
    void Start(){
    	
        animController = gameObject.GetComponent("AnimationController") as AnimationController;
        GameObject stageObj = GameObject.Find("StartStage");
		stageScript = stageObj.GetComponent("StartStage") as StartStage;
		
		CharacterController charCont = GetComponent("CharacterController") as CharacterController;
		charCont.collider.isTrigger = true;
		
		// If armor is still 0 here, Update's zero-lives branch destroys the player on its first
		// frame.
		lives = armor;
        
        Renderer[] allRenderers = gameObject.GetComponentsInChildren<Renderer>(); 
        
        // Renderers are excluded by name, or by the Sword tag, so blinking leaves them alone.
        foreach(Renderer rend in allRenderers){
            if(rend.name == "GunFire"
            	|| rend.name == "Sphere00"
            	|| rend.tag == "Sword"
            	|| rend.name == "TrailRender"
            	|| rend.name == "Fire"
            	|| rend.name == "GunTip01"){
                continue;
            }
            
            charRenderers.Add(rend);
        }
        
        projectors = gameObject.GetComponentsInChildren<Projector>();
        
        lastMaskTime = Time.time;
    }
    
    void FindHpBar(){
    	
    	GameObject hpBarObj = GameObject.Find("HpBar");
    	if(hpBarObj){
    		hpCells = hpBarObj.GetComponentsInChildren<HpCell>();
    	}
    }
    
    // Update is called once per frame
    void Update () {

    	if(lives <= 0){
    		// Destroy takes effect at the end of the frame, so the SetState and SetStageState
    		// calls after it still run.
    		if(state == State.Normal || state == State.Hit){
        		GetDestroyed();
    			SetState(State.Destroyed);
    		}else if(state == State.Destroyed && Time.time > stateStartTime + 0.2f){
    			StartStage.stageState = StartStage.StageState.End;
    			Destroy(gameObject);
    			SetState(State.Vanished);
    			
    			stageScript.SetStageState(StartStage.StageState.GameOver);
    		}else if(state == State.Vanished){
    			
    		}
    	
    	}else{
    		// Hit lasts one frame. For example, with invincibleTime 3 and a hit at t=10,
    		// Invincible runs until the first frame after t=13.
    		if(state == State.Hit){
    			SetState(State.Invincible);
    		}else if(state == State.Invincible){
    			if(Time.time > stateStartTime + invincibleTime){
    				SetState(State.Normal);
    			}
    		}
    	}
    	
    	if(state == State.Invincible ){
    	    // Each renderer and projector toggles every 0.1 s. SetState(Normal) turns them all
    	    // back on, so none stays hidden.
    	    if(Time.time > lastMaskTime + 0.1f){
    	        lastMaskTime = Time.time;
    	        foreach(Renderer rend in charRenderers){
        	        rend.enabled = !rend.enabled;
    	        }
    	        
    	        foreach(Projector proj in projectors){
    	            proj.enabled = !proj.enabled;
    	        }
    	    }
    	}
    	    	
    	// Do we still have buffs?
        if(buff > StartStage.BuffType.Undefined && Time.time > buffStartTime + curBuffTime){
            	SetBuff( StartStage.BuffType.Undefined, 0, 0, null, 0 );
        }
    }
    
    void OnTriggerEnter(Collider other){
    	// The item is destroyed even when its buff is not applied. The buff needs a defined type,
    	// a nonzero value and an effect object.
    	if(other.tag == "DropDownItem"){
    		Item gainItem = other.gameObject.GetComponent("Item") as Item;
			StartStage.BuffType addBuff =  gainItem.GetBuffType();
			float addBuffValue = gainItem.GetBuffValue();
			float addBuffTime = gainItem.GetBuffTime();
			GameObject effectObj = gainItem.GetPlayerBuffEffect();
			int addBuffValue2 = gainItem.GetBuffValue2();
			Destroy(other.gameObject);
			if(addBuff > StartStage.BuffType.Undefined && addBuffValue != 0 && effectObj){
				SetBuff(addBuff, addBuffValue, addBuffTime, effectObj, addBuffValue2);
			}
    	}
    }
    
	void OnControllerColliderHit(ControllerColliderHit hit) {

        // Applies the same pickup rules when the item is hit by the CharacterController instead of
        // a trigger.
        if(hit.transform.tag == "DropDownItem"){
        	Item gainItem = hit.gameObject.GetComponent("Item") as Item;
			StartStage.BuffType addBuff =  gainItem.GetBuffType();
			float addBuffValue = gainItem.GetBuffValue();
			float addBuffTime = gainItem.GetBuffTime();
			GameObject effectObj = gainItem.GetPlayerBuffEffect();
			int addBuffValue2 = gainItem.GetBuffValue2();
			Destroy(hit.gameObject);
			if(addBuff > StartStage.BuffType.Undefined && addBuffValue != 0 && effectObj){
				SetBuff(addBuff, addBuffValue, addBuffTime, effectObj, addBuffValue2);
			}
		}
    }
    
    
    /// <summary>
    /// Each call replaces the current buff. Leaving CoolDown sets the guns back to Active, and the
    /// previous buff's effect object is destroyed.
    /// </summary>
    public void SetBuff(StartStage.BuffType type, float buffValue, float buffTime, GameObject buffEffect, int buffValue2){

        // Leaving CoolDown puts both shoulder guns back in Active cooldown mode. CoolDown below sets
        // them to Full.
        if(buff == StartStage.BuffType.CoolDown){
        	ShoulderGunRShooting rgunScr =  (ShoulderGunRShooting)gameObject.GetComponent("ShoulderGunRShooting");
            if(rgunScr) rgunScr.SetCoolDownMode(ShoulderGunShooting.CoolDownMode.Active);
            
            ShoulderGunShooting lgunScr =  (ShoulderGunShooting)gameObject.GetComponent("ShoulderGunShooting");
            if(lgunScr) lgunScr.SetCoolDownMode(ShoulderGunShooting.CoolDownMode.Active);
        }
       

        if(curBuffObject){
        	Destroy(curBuffObject);
        	curBuffObject = null;
        }
        
        buff = type;
        
        if(buff > StartStage.BuffType.Undefined){

            buffStartTime = Time.time;
            
            if(buff == StartStage.BuffType.CoolDown){
                ShoulderGunRShooting rgunScr =  (ShoulderGunRShooting)gameObject.GetComponent("ShoulderGunRShooting");
                if(rgunScr) rgunScr.SetCoolDownMode(ShoulderGunShooting.CoolDownMode.Full);

                ShoulderGunShooting lgunScr =  (ShoulderGunShooting)gameObject.GetComponent("ShoulderGunShooting");
                if(lgunScr) lgunScr.SetCoolDownMode(ShoulderGunShooting.CoolDownMode.Full);

            }else if(buff == StartStage.BuffType.Explode){
            
            	GameObject[] mobs = GameObject.FindGameObjectsWithTag("Mob");
            	foreach(GameObject mob in mobs){
            		// For Explode, buffValue is the blast radius. Mobs take 2000 damage, which
            		// HitBy floors at 0 lives, and bosses take buffValue2.
            		if( Vector3.Distance(transform.position, mob.transform.position) <= buffValue ){
            			Mob01 mob01 = mob.GetComponent("Mob01") as Mob01;
            			mob01.HitBy(gameObject, 2000, RobotSelection.AchMethodType.Bomb);
            		}
            	}
            	
            	GameObject[] bosses = GameObject.FindGameObjectsWithTag("Boss");
            	foreach(GameObject boss in bosses){
            		if( Vector3.Distance(transform.position, boss.transform.position) <= buffValue ){
            			Mob01 mob01 = boss.GetComponent("Mob01") as Mob01;
            			mob01.HitBy(gameObject, buffValue2, RobotSelection.AchMethodType.Bomb);
            		}
            	}
            }
            
            // The Explode effect is neither parented nor stored, so a later SetBuff does not
            // destroy it.
            if(buff == StartStage.BuffType.Explode){
            	Instantiate(buffEffect, transform.position, transform.rotation);
            }else{
		        curBuffObject = Instantiate(buffEffect, transform.position, transform.rotation) as GameObject;
		        curBuffObject.transform.parent = transform;
            }
            curBuffTime = buffTime;
            curBuffValue = buffValue;

        }else{
            // Clearing a buff zeroes the start time and stores the passed time and value, which
            // are 0 when Update clears it.
            buffStartTime = 0;
            curBuffTime = buffTime;
            curBuffValue = buffValue;
        }
    }
    
    public StartStage.BuffType GetBuff(){
        return buff;
    }
    
    public float GetBuffValue(){
        return curBuffValue;
    }

	public State GetState(){
		return state;
	}
	
	/// <summary>
	/// Every state change records its start time; only Normal forces visibility back on.
	/// </summary>
	public void SetState(State nextState){
		state = nextState;
		stateStartTime = Time.time;
        
        if(state == State.Normal){
            foreach(Renderer rend in charRenderers){
                rend.enabled = true;
            }

            foreach(Projector proj in projectors){
                proj.enabled = true;
            }
        }
	}
	
	/// <summary>
	/// Damage applies only in Normal. A false return tells the calling mob that nothing happened,
	/// so it does not remove itself.
	/// </summary>
	public bool GetHit(GameObject source){
		if(state == State.Normal){
            animController.SetAnimState(AnimationController.AnimState.Hit); // play 'hit' animation
            hitObject.active = true;
            lives --;
            UpdateHp();
            
            SetState(State.Hit);
           
            return true;
        }
        return false;
	}
	
	
	public void GetDestroyed(){
    	// Detaching the effect keeps it in the scene after the player object is destroyed.
    	explodeObject.transform.parent = null;
    	explodeObject.transform.position = transform.position;
    	explodeObject.active = true;
	}
	
	public int GetPower(){
		return power;
	}
	
	public void SetPower(int calPower){
		power = calPower;
	}
	
	public void AddPower(int calPower){
		power += calPower;
	}
	
	public int GetSpeed(){
		return speed;
	}
	
	public void SetSpeed(int calSpeed){
		speed = calSpeed;
		UpdateControlSpeed();
	}
	
	public void AddSpeed(int calSpeed){
		speed += calSpeed;
		UpdateControlSpeed();
	}
	
	public int GetArmor(){
		return armor;
	}
	
	public void SetArmor(int calArmor){
		armor = calArmor;
		// Setting armor refills lives to the new maximum.
		lives = armor;
		UpdateHp();
	}

	public void AddArmor(int calArmor){
		armor += calArmor;
		// For example, with armor 3 and 1 life left, AddArmor(2) gives armor 5 and 5 lives.
		lives = armor;
		UpdateHp();
	}
	
	void OnCollisionEnter(Collision collision){
        Debug.Log("Player Collision Enter msg: " + collision.gameObject.name);
    }
    
    void UpdateHp(){
    	// The HP bar is looked up again if it was not found in Awake.
    	if(hpCells == null || hpCells.Length == 0){
    		FindHpBar();
    	}
    	if(hpCells != null && hpCells.Length > 0){
    		foreach(HpCell c in hpCells){
    			c.UpdateHpCellColor();
    		}
    	}
    }
    
    void UpdateControlSpeed(){
        CameraRelativeControl camControl = (CameraRelativeControl)gameObject.GetComponent("CameraRelativeControl");
        // Pushes the new speed into the movement control, so SetSpeed and AddSpeed take effect at
        // once.
        camControl.SetSpeed(speed);
    }
    
    public GameObject GetRStick(){
    	return rightJ;
    }
    
    public GameObject GetLStick(){
    	return leftJ;
    }
    
    public float GetSwordAttackRange(){
    	// Mob01 compares this value against squared distances.
    	return swordAttackRange;
    } 
    
    public void SetSwordAttackRange(float range){
    	swordAttackRange = range;
    }
    
    public int GetSwordPower(){
    	return swordPower;
    }
    
    public void SetSwordPower(int power){
    	swordPower = power;
    }

    public void SetSword(GameObject newSword){
        sword = newSword;
    }

    public GameObject GetSword(){
        return sword;
    }
}
