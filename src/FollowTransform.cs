using UnityEngine;

/// <summary>
/// Keeps this object (the camera pivot) at the target's position.
/// </summary>
public class FollowTransform : MonoBehaviour
{
	private Transform target;
	
	private void Update()
	{
		if(this.target) {
			transform.position = this.target.position;
		}
	}
	
	public void SetTarget(Transform target)
	{
		this.target = target;
	}
}
