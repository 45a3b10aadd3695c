using UnityEngine;

public class AutoAim : MonoBehaviour
{
	public void FindClosetTarget() {}
	
	public float GetSqrMagnitude(Vector3 from) { return -1; }
	
	public void ResetTarget() {}
}
