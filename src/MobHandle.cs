using UnityEngine;

/// <summary>
/// Groups mobs as children. Enabling or disabling the handle toggles every child.
/// </summary>
public class MobHandle : MonoBehaviour {
	
	GameObject[] childs;
	
	void Awake(){
		
		int childsNum = transform.GetChildCount();
		if(childsNum>0){
    		childs = new GameObject[childsNum];
    		
    		for(int i = 0; i < childsNum; i++){
    			childs[i] = transform.GetChild(i).gameObject;
    		}
    	}
	}
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnEnable(){
		// childs stays null when there were no children at Awake.
		if(childs == null){
			return;
		}
		foreach(GameObject mob in childs){
			if(mob){
				mob.active = true;
			}
		}
	}
	
	void OnDisable(){
		if(childs == null){
			return;
		}
		foreach(GameObject mob in childs){
			if(mob){
				mob.active = false;
			}
		}
	}
}
