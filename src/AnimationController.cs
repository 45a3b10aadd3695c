using UnityEngine;

public class AnimationController : MonoBehaviour
{
	public enum AnimState
	{
		Idle,
		Run,
		Hit,
	};
	
	public void SetAnimState(AnimState state) {}
}
