/*
 * Picks the body clip each frame from how far the object moved over the ground since the last
 * frame, and leaves a playing hit clip alone; SetAnimState crossfades only when the state changes,
 * except that Hit restarts every time.
 */
using UnityEngine;

/// <summary>
/// Plays the body clips: "hit" when hit, then "run" while the character moves and "idle" while it
/// stands.
/// </summary>
public class AnimationController : MonoBehaviour
{
	public enum AnimState
	{
		Idle,
		Run,
		Hit,
	};
	
	private AnimState animState = AnimState.Idle;
	private Vector3 lastPosition;
	
	private void Start()
	{
		this.lastPosition = transform.position;
		animation.CrossFade("idle");
	}
	
	private void Update()
	{
		Vector3 moved = transform.position - this.lastPosition;
		// Vertical motion alone leaves the character idle.
		moved.y = 0;
		// Updated before the early return, so motion during a hit is not counted afterward.
		this.lastPosition = transform.position;
		if(this.animState == AnimState.Hit && animation.IsPlaying("hit")) {
			return;
		}
		if(moved.sqrMagnitude > 0) {
			SetAnimState(AnimState.Run);
		}
		else {
			SetAnimState(AnimState.Idle);
		}
	}
	
	public void SetAnimState(AnimState state)
	{
		// Skipping repeats keeps run or idle from restarting every frame, while each new hit
		// replays its clip.
		if(state == this.animState && state != AnimState.Hit) {
			return;
		}
		this.animState = state;
		if(state == AnimState.Hit) {
			animation.CrossFade("hit");
		}
		else if(state == AnimState.Run) {
			animation.CrossFade("run");
		}
		else {
			animation.CrossFade("idle");
		}
	}
}
