using UnityEngine;
using System.Collections;

/// <summary>
/// Picks the closest mob or boss that can be hit and turns the player to face it.
/// </summary>
public class AutoAim : MonoBehaviour
{
	private GameObject target;
	
	public void FindClosestTarget()
	{
		this.target = null;
		float closest = 0;
		foreach(DictionaryEntry pair in StartStage.activeMobs) {
			GameObject mob = (GameObject)(pair.Key);
			if(mob && mob.active) {
				Mob01 mobScript = mob.GetComponent<Mob01>();
				float dist = Vector3.SqrMagnitude(mob.transform.position - transform.position);
				if((mobScript.GetState() == Mob01.State.Attacking || mobScript.GetState() == Mob01.State.BeingHit) && (!this.target || dist < closest)) {
					this.target = mob;
					closest = dist;
				}
			}
		}
		
		CameraRelativeControl camControl = GetComponent("CameraRelativeControl") as CameraRelativeControl;
		if(this.target) {
			Vector3 dir = this.target.transform.position - transform.position;
			dir.y = 0;
			if(dir.sqrMagnitude > 0) {
				transform.rotation = Quaternion.LookRotation(dir);
			}
		}
		camControl.SetHasTarget(this.target);
	}
	
	/// <summary>
	/// The squared distance to the target, or -1 without one.
	/// </summary>
	public float GetSqrMagnitude(Vector3 from)
	{
		if(!this.target) {
			return -1;
		}
		return Vector3.SqrMagnitude(this.target.transform.position - from);
	}
	
	public void ResetTarget()
	{
		this.target = null;
		CameraRelativeControl camControl = GetComponent("CameraRelativeControl") as CameraRelativeControl;
		camControl.SetHasTarget(false);
	}
}
