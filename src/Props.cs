/*
 * Breakable prop: contact from anything not tagged Boss or Mob plays the broken animation. When
 * the animation stops, the parent's hierarchy is deactivated.
 */
using UnityEngine;

public class Props : MonoBehaviour {

	public float duration;
	
	bool playing;

	// Use this for initialization
	void Awake () {
		playing = false;
	}
	
	void Start (){
	}
	
	// Update is called once per frame
	void Update () {
		if(playing && !animation.IsPlaying("broken")){
			playing = false;
			transform.parent.gameObject.SetActiveRecursively(false);
			
			Debug.Log("stopped: "+Time.time);
		}
	}
	
	void OnTriggerEnter(Collider c){
		if(c.tag != "Boss" && c.tag != "Mob"){
		
	    	PlayAnimation();
		}
	}
	
	void OnEnable(){
	}
	
	void PlayAnimation(){
		Debug.Log("started: "+Time.time);
		animation.Play("broken");
		playing = true;
	}
}
