/*
 * Drives one enemy that chases and attacks the player. Update does nothing until
 * StartStage.stageState is Start, and the mob stays idle until outside code calls
 * SetState(Spawned), after which it switches to Attacking. While attacking it steers toward the
 * player through MoveTowards and moves with its CharacterController, and trigger contact with the
 * player calls Player.GetHit. Damage arrives through HitBy; at zero lives the mob reports the kill
 * to StartStage and waits out its die animation, then DestroyMob unregisters it and removes it
 * through Spawner. OnEnable resets lives and state so a re-enabled mob starts over.
 */
using UnityEngine;

public class Mob01 : MonoBehaviour
{   
    
    public float gravity;
    public float speed;
    public float rotationSpeed;
    public GameObject hitEffect;
    public GameObject explodeEffect;
    
    public int lives = 3;
    public int score = 10;
    public Texture icon;
    
    /// <summary>
    /// Only SetState can move the mob out of Unknown, and it accepts only Spawning or Spawned.
    /// </summary>
    private State state=State.Unknown;
    
    /// <summary>
    /// This timer is shared by several states: while Attacking it throttles retargeting, in
    /// BeingHit it holds the time of the hit, and in Destroyed it holds the time the die animation
    /// ends.
    /// </summary>
    private float lastCheckedTime;
    private Vector3 targetPos;
    private GameObject player;
    private CharacterController cont;
    private Player playerScript;
    /// <summary>
    /// This is a squared distance. It is -1 when the player has AutoAim, which turns off the
    /// proximity check in Update.
    /// </summary>
    private float playerSwordAttackRange;
    
    private StartStage stageScript;
    
    private Collider[] colliders;
    
    private GameObject[] children;
    private GameObject mobHandle;
    
    /// <summary>
    /// Lives as read in Awake, before Start's clamp; OnEnable restores this value.
    /// </summary>
    private int orgLives;
    
    /// <summary>
    /// Set only by OnSpawner(true) and never cleared. Until it is set, OnEnable reactivates the
    /// whole hierarchy.
    /// </summary>
    private bool firstSpawn = false;
    private Vector3 dir;
    
    

    /// <summary>
    /// The numeric order matters: Update treats Attacking and BeingHit as the range from Attacking
    /// up to, but not including, Destroyed.
    /// </summary>
    public enum State{
		Unknown = 0,
		Spawning = 1,
		Spawned =2,
    	Attacking = 3,
        BeingHit = 4,
        Destroyed=5
	}
    // Use this for initialization
    void Awake () {
    	
    	int childCount = transform.GetChildCount();
    	children = new GameObject[childCount];
    	
    	for(int i = 0; i < childCount; i++){
    		children[i] = transform.GetChild(i).gameObject;
    	}
        // Filled in Awake because OnEnable, which runs between Awake and Start, loops over these
        // colliders.
        colliders = GetComponents<Collider>();
        orgLives = lives;
    }
    
    void Start () {
        // Start clamps a zero or negative setting to 1, so such a mob still needs one hit.
        if(lives <= 0){
        	lives = 1;
        }
        state=State.Unknown;
        lastCheckedTime = 0f;
        animation.CrossFade("run");
        player = GameObject.FindGameObjectWithTag("Player");
        UpdatePlayerSwordAttackRange();
        cont = GetComponent("CharacterController")as CharacterController;
        animation.CrossFade("run");
        
        GameObject stageObj = GameObject.Find("StartStage");
		if(stageObj){
			
			stageScript = stageObj.GetComponent("StartStage") as StartStage;
		}
		
		colliders = GetComponents<Collider>();
    }
	
	
	// Update is called once per frame
    void Update () {
    	
    	if(StartStage.stageState != StartStage.StageState.Start){
        	return;
        }

        // Spawned lasts at most one frame before it becomes Attacking.
        if(state == State.Spawned){
            state = State.Attacking;

        }
        if(player){
            if(state >= State.Attacking &&  state < State.Destroyed){
                // A range of 0 or -1 (the AutoAim case) skips the check.
                if(playerSwordAttackRange > 0){
                    float dist = Vector3.SqrMagnitude( player.transform.position - transform.position);
                    // Both sides are squared, so a range of 9 means 3 units.
                    if(dist < playerSwordAttackRange){
    //range is in  sqrMagnitude
                        float angle = Vector3.Angle(player.transform.position - transform.position, player.transform.forward);
                        // The vector points from the mob to the player. The angle is 180 when the
                        // player faces the mob squarely, so 90 to 180 means the mob is in the
                        // player's front half.
                        if(angle >= 90.0f && angle <= 180.0f){

                            Wielding wield = player.GetComponent("Wielding") as Wielding;
                            wield.SetCanWield(true);
                        }
                    }
                }
            }            
            
            // Only Attacking moves lastCheckedTime forward here. In Unknown or Spawning, where it
            // stays 0, this block runs every frame. In Destroyed it lies in the future, so the
            // block is skipped until the die animation ends.
            if(Time.time > lastCheckedTime + 0.1f){

                targetPos = player.transform.position;    

                if(state==State.Attacking){
                    lastCheckedTime = Time.time;
                }
                // dir is kept between frames, so movement uses a direction up to 0.1 s old.
                dir = MoveTowards(targetPos);
            }

            if(state == State.Unknown || state == State.Spawning || state == State.Spawned)
            {

            }
            else if(state == State.Attacking){
            	// The mob holds still, apart from gravity, unless the player is Normal or
            	// Invincible. It also holds when playerScript was never found.
            	bool hold = true;
            	
            	if(playerScript){              
		            if(playerScript.GetState() == Player.State.Normal ||
		            	playerScript.GetState() == Player.State.Invincible){
		                hold = false;
		            }
		        }

                if(!hold){
	                // dir.y is always 0 from MoveTowards, so the vertical step here is gravity times
	                // deltaTime.
	                Vector3 velocity = new Vector3(dir.x * Time.deltaTime, 
	                		(dir.y + gravity) * Time.deltaTime, 
	                		dir.z * Time.deltaTime);
	                
	                // For example, with speed 5, dot 1, gravity -9.8 and deltaTime 0.02, the mob
	                // moves 0.1 horizontally and -0.196 vertically.
	                cont.Move( velocity );
                }else{
                	cont.Move( new Vector3(0, gravity * Time.deltaTime, 0) );
                }
            }else if(state == State.BeingHit && Time.time > lastCheckedTime + 0.2f){
                state = State.Attacking;
                lastCheckedTime = Time.time;
            }else if(state == State.Destroyed && Time.time > lastCheckedTime){
            	Spawner.Spawn(explodeEffect, transform.position, transform.rotation);
            	DestroyMob();
            }
            
            // A mob that falls below y = -100 is removed without the explode effect.
            if(transform.position.y < -100 ){
            	Debug.Log("mob: free-fall");
            	DestroyMob();
            }
        }else{
            // With no player found, the search is retried every frame and the sword range is
            // refreshed when a player appears.
            player = GameObject.FindGameObjectWithTag("Player");
            UpdatePlayerSwordAttackRange();
        }
    }

    //	Rotate towards targetPos and return the movement
    //	along the direction we are currently facing
    Vector3 MoveTowards ( Vector3 targetPos ) {

        Vector3 inputDirection = targetPos - transform.position;
        // Flattening the vector keeps the turn and the movement horizontal.
        inputDirection.y = 0;

        if(!animation.IsPlaying("run")){
        	animation.CrossFade("run");
        }
        
        if(inputDirection.sqrMagnitude > 0){
            // Each frame this turns the mob rotationSpeed*deltaTime of the remaining angle toward
            // the target. For example, 5 × 0.02 turns it 10% of the way.
            transform.rotation = Quaternion.Slerp( transform.rotation,
            	                                  Quaternion.LookRotation( inputDirection ),
            	                                  rotationSpeed * Time.deltaTime);
            
        }

        // This removes any pitch and roll that the slerp leaves behind.
        transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);

        // Get forward direction relative to given input
        Vector3 forward = transform.TransformDirection( Vector3.forward );
        float dot = Vector3.Dot( forward, inputDirection.normalized );
        // Speed scales with how closely the mob faces the target: at 60° off it moves at half
        // speed, and at 90° or more it does not move.
        dot = Mathf.Clamp01(dot);

        inputDirection = forward * speed * dot;

        return inputDirection;
    }
    
    /// <summary>
    /// Contact hurts the player only while the mob is Attacking or BeingHit. A Booster collider is
    /// traced to its owner through the Booster on its parent.
    /// </summary>
    void OnTriggerEnter(Collider other){
        if(state != State.Attacking && state != State.BeingHit)
                return;
        
        if(other.tag == "Player" || other.tag == "Booster"){
            GameObject owner = null;
            if(other.tag == "Booster"){
                Booster booster = other.transform.parent.gameObject.GetComponent("Booster") as Booster;
                if(booster){
                    owner = booster.GetOwner();
                }
            }else{
                owner = other.gameObject;
            }

            bool destroyed = false;
            if(owner != null){
	            Player ps = owner.GetComponent("Player") as Player;
	            destroyed = ps.GetHit(gameObject);
            }
            
            // GetHit returns true only when the player was Normal and took damage. The mob then
            // removes itself without the explode effect or a kill report.
            if(destroyed){
                DestroyMob();
            }
        }
    }
    
    /// <summary>
    /// Same logic as OnTriggerEnter, repeated while the overlap lasts, so a player still touching
    /// the mob when invincibility ends is hit again.
    /// </summary>
    void OnTriggerStay(Collider other){
        if(state != State.Attacking && state != State.BeingHit)
            return;

        if(other.tag == "Player" || other.tag == "Booster"){
            GameObject owner = null;
            if(other.tag == "Booster"){
                Booster booster = other.transform.parent.gameObject.GetComponent("Booster") as Booster;
                if(booster){
                    owner = booster.GetOwner();
                }
            }else{
                owner = other.gameObject;
            }
            
            bool destroyed = false;
            if(owner != null){
                Player ps = owner.GetComponent("Player") as Player;
                destroyed = ps.GetHit(gameObject);
            }
            
            if(destroyed){
                DestroyMob();
            }
        }
        
    }

    /// <summary>
    /// Returns false and does nothing outside Attacking and BeingHit. Lives are floored at 0: for
    /// example, lives 3 with power 2 leaves 1 and stuns the mob, while power 2000 leaves 0 and
    /// kills it.
    /// </summary>
    public bool HitBy(GameObject source, int power, RobotSelection.AchMethodType methodType){
        if(state != State.Attacking && state != State.BeingHit)
                return false;

        if(lives >= power){
            lives -= power;
        }else{
            lives = 0;
        }
        
        if(state==State.Attacking){
            animation.Play("hitted");
        }

        Spawner.Spawn(hitEffect, transform.position, transform.rotation);
        if(lives > 0){
            // A hit taken while already BeingHit does not restart the stun timer.
            if(state == State.Attacking){
                state = State.BeingHit;
                lastCheckedTime = Time.time;

            }
            animation.CrossFade("idle");
        }else if(lives <= 0){
        	animation.CrossFade("die");
        	
        	// Disabling the colliders stops further trigger contacts during the die animation.
        	foreach(Collider col in colliders){
        		col.enabled = false;
        	}
        	
            state = State.Destroyed;
            lastCheckedTime = Time.time+animation["die"].length;
            if(stageScript){
            	RobotSelection.AchTargetType targetType;
            	if(gameObject.tag == "Boss"){
            		targetType = RobotSelection.AchTargetType.Boss;
            	}else{
            		targetType = RobotSelection.AchTargetType.Mob;
            	}
            	stageScript.UpdateKill(methodType, targetType, score);
            }
        }
        return true;
    }
    
    public State GetState(){
        return state;
    }
    
    /// <summary>
    /// Every other state passed in is ignored.
    /// </summary>
    public void SetState(State newState){
        if(newState == State.Spawning){
            state = newState;
        }else if(newState == State.Spawned){
            state = newState;
        }
    }
    
    /// <summary>
    /// Uses the same squared-range and front-half test as Update, but with the range passed by the
    /// caller. Only Attacking mobs can be hit this way.
    /// </summary>
    public void PlayerWielding(GameObject source, float range, int power){
        if(state != State.Attacking)
            return;
            
        float dist = Vector3.SqrMagnitude( player.transform.position - transform.position);
        if(dist < range){
            float angle = Vector3.Angle(player.transform.position - transform.position, player.transform.forward);
            if(angle >= 90.0f && angle <= 180.0f)
            	HitBy(source, power, RobotSelection.AchMethodType.Sword );
        }

    }
    
    public Texture GetIcon(){
    	return this.icon;
    }
    
    /// <summary>
    /// mobHandle is cleared after it is deactivated, so a later call does not touch it again.
    /// </summary>
    void DestroyMob(){
    	StartStage.RemoveMob(this.gameObject);
    	if(mobHandle){
    		mobHandle.active = false;
    		mobHandle = null;
    	}
    	Spawner.Destroy(gameObject);
    }
    
    public int GetLives(){
    	return lives;
    }
    
    /// <summary>
    /// Turns the colliders back on, restores lives, and returns the mob to Unknown, so it waits for
    /// SetState(Spawned) again.
    /// </summary>
    void OnEnable(){
    	if(!firstSpawn){
    		gameObject.SetActiveRecursively(true);
    	}
    	
    	foreach(Collider col in colliders){
    		if(col){
    			col.enabled = true;
    		}
    	}
    	
    	lives = orgLives;
        
        state=Mob01.State.Unknown;
        lastCheckedTime = 0f;
        
        animation.wrapMode = WrapMode.Loop;
        animation.CrossFade("run");
        player = GameObject.FindGameObjectWithTag("Player");
        UpdatePlayerSwordAttackRange();
    }
    
    void OnDisable(){
    	
    	// Moves the disabled mob to (0, 500, 0).
    	transform.position = new Vector3(0, 500.0f, 0);
    }
    
    public void SetMobHandle (GameObject handle){
    	mobHandle = handle;
    }
    
    void OnSpawner(bool value){
    	if(value){
    		if(!firstSpawn){
    			firstSpawn = true;
    		}
    	}
    }
    
    /// <summary>
    /// Needs a player. With AutoAim present the range is set to -1; otherwise it is copied from
    /// Player.
    /// </summary>
    void UpdatePlayerSwordAttackRange(){
    	if(player){              
            playerScript = player.GetComponent("Player") as Player;
            
            AutoAim aa = player.GetComponent("AutoAim") as AutoAim;
            if(aa){
                playerSwordAttackRange = -1;
            }else{
		    	playerSwordAttackRange = playerScript.GetSwordAttackRange();
            }
        }
    }
}
