/*
 * Shows the sword's trail renderers only while its owner plays Player.attack_anim: Start turns
 * them all off, and once SetOwner has given it an owner, Update switches them each frame.
 */
using UnityEngine;

public class Sword : MonoBehaviour 
{
	private GameObject curPlayer;
	
	private void Start () 
	{
		TrailRenderer[] trails = this.GetComponentsInChildren<TrailRenderer>();
		foreach(TrailRenderer trail in trails) {
			trail.enabled = false;
		}
			
	}
	
	// Update is called once per frame
	private void Update () 
	{
		if(this.curPlayer) {
			TrailRenderer[] trails = this.GetComponentsInChildren<TrailRenderer>();
			foreach(TrailRenderer trail in trails) {
				if(this.curPlayer.animation.IsPlaying(Player.attack_anim)) {
					trail.enabled = true;
				}
				else {
					trail.enabled = false;
				}
			}
		}
	}
	
	public GameObject GetOwner()
	{
		return this.curPlayer;
	}
	
	public void SetOwner(GameObject owner)
	{
		this.curPlayer = owner;
	}
	
	public void PlaySound()
	{
		// Plays only when an AudioSource is attached.
		if(this.audio) {
			this.audio.Play();
		}
	}
}
