using UnityEngine;

/// <summary>
/// Groups mobs as children. Enabling or disabling the handle toggles every child.
/// </summary>
public class MobHandle : MonoBehaviour {
	
	GameObject[] children;
	
	void Awake(){
		
		int childCount = transform.GetChildCount();
		if(childCount>0){
    		children = new GameObject[childCount];
    		
    		for(int i = 0; i < childCount; i++){
    			children[i] = transform.GetChild(i).gameObject;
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
		// children stays null when there were no children at Awake.
		if(children == null){
			return;
		}
		foreach(GameObject mob in children){
			if(mob){
				mob.active = true;
			}
		}
	}
	
	void OnDisable(){
		if(children == null){
			return;
		}
		foreach(GameObject mob in children){
			if(mob){
				mob.active = false;
			}
		}
	}
}
