/*
 * Removes anything entering this trigger through Spawner.Destroy; a Bullet collider takes its
 * parent object.
 */
using UnityEngine;

public class OutOfBoundBox : MonoBehaviour {
	
	 void OnTriggerEnter(Collider other){
		if(other.gameObject.tag == "Bullet" && other.gameObject.transform.parent && other.gameObject.transform.parent.gameObject){
		    Spawner.Destroy( other.transform.parent.gameObject );
		}else{
		    Spawner.Destroy( other.gameObject );
		}
	}	
}
