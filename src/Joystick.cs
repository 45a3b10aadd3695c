using UnityEngine;

public class Joystick : MonoBehaviour
{
	public bool IsFingerDown() { return false; }
	
	public bool GetTouchedBegan() { return false; }
}
