using UnityEngine;

public class Terrain_01 : MonoBehaviour 
{
	
	// Use this for initialization
	private void Start () 
	{
	
	}
	
	// Update is called once per frame
	private void Update () 
	{
	
	}
	
	/// <summary>
	/// Debug logging only. These handlers have no gameplay effect.
	/// </summary>
	private void OnTriggerEnter(Collider other)
	{
		Debug.Log("terrain triggered by:" + other.name);
	}

	private void OnControllerColliderHit(ControllerColliderHit hit)
	{
		Debug.Log("terrain collided by:" + hit.transform.name);
	}
}
