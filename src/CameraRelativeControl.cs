using UnityEngine;

public class CameraRelativeControl : MonoBehaviour
{
	public void SetMovJoystick(Joystick joystick) {}
	
	public void SetRotJoystick(Joystick joystick) {}
	
	public void SetCamPivot(Transform pivot) {}
	
	public void SetCamTransform(Transform cam) {}
	
	public void SetSpeed(int speed) {}
	
	public void SetStageState(string state) {}
	
	public void SetHasTarget(bool hasTarget) {}
	
	public void SetAutoAim(bool autoAim) {}
}
