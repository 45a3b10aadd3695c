using UnityEngine;

/// <summary>
/// Moves the player with the move stick, relative to the camera's view, at speed units a second, once
/// the stage has started. The player faces the rotate stick's direction while it is held, else the
/// way it moves; with auto-aim and a target, AutoAim turns it instead.
/// </summary>
public class CameraRelativeControl : MonoBehaviour
{
	public float gravity = 10.0f;
	
	private Joystick moveJoystick;
	private Joystick rotateJoystick;
	private Transform cameraTransform;
	private int speed;
	private string stageState = "";
	private bool hasTarget;
	private bool autoAim;
	private CharacterController character;
	
	private void Start()
	{
		this.character = GetComponent("CharacterController") as CharacterController;
	}
	
	private void Update()
	{
		if(this.stageState != "Start") {
			return;
		}
		
		Vector3 movement = Vector3.zero;
		if(this.moveJoystick) {
			movement = ViewDirection(this.moveJoystick.position) * this.speed;
		}
		this.character.Move(new Vector3(movement.x, -this.gravity, movement.z) * Time.deltaTime);
		
		if(this.autoAim && this.hasTarget) {
			return;
		}
		Vector3 facing = Vector3.zero;
		if(this.rotateJoystick && this.rotateJoystick.IsFingerDown()) {
			facing = ViewDirection(this.rotateJoystick.position);
		}
		if(facing.sqrMagnitude == 0) {
			facing = movement;
		}
		if(facing.sqrMagnitude > 0) {
			transform.rotation = Quaternion.LookRotation(new Vector3(facing.x, 0, facing.z));
		}
	}
	
	/// <summary>
	/// A stick's offset turned into a flat world direction as the camera sees it, keeping its length.
	/// </summary>
	private Vector3 ViewDirection(Vector2 stick)
	{
		if(stick.magnitude == 0 || !this.cameraTransform) {
			return Vector3.zero;
		}
		Vector3 forward = this.cameraTransform.forward;
		forward.y = 0;
		Vector3 right = this.cameraTransform.right;
		right.y = 0;
		Vector3 dir = right.normalized * stick.x + forward.normalized * stick.y;
		return dir.normalized * stick.magnitude;
	}
	
	public void SetMovJoystick(Joystick joystick)
	{
		this.moveJoystick = joystick;
	}
	
	public void SetRotJoystick(Joystick joystick)
	{
		this.rotateJoystick = joystick;
	}
	
	// Player hands the pivot over; the view comes from SetCamTransform, so it is not kept.
	public void SetCamPivot(Transform pivot)
	{
	}
	
	public void SetCamTransform(Transform cam)
	{
		this.cameraTransform = cam;
	}
	
	public void SetSpeed(int speed)
	{
		this.speed = speed;
	}
	
	public void SetStageState(string state)
	{
		this.stageState = state;
	}
	
	public void SetHasTarget(bool hasTarget)
	{
		this.hasTarget = hasTarget;
	}
	
	public void SetAutoAim(bool autoAim)
	{
		this.autoAim = autoAim;
	}
}
