using UnityEngine;
using System.Collections;

/// <summary>
/// Swings the sword when a mob has come within reach (SetCanWield): plays the attack animation and
/// the sword sound and hits every mob that the swing reaches. Without a sword nothing swings.
/// </summary>
public class Wielding : MonoBehaviour
{
	private bool canWield;
	private int power;
	private float attackRange;
	private GameObject sword;
	
	public void SetCanWield(bool canWield)
	{
		this.canWield = canWield;
	}
	
	/// <summary>
	/// Returns true when a swing starts or is still going on.
	/// </summary>
	public bool ManualWield()
	{
		if(!this.canWield || !this.sword) {
			return false;
		}
		this.canWield = false;
		if(animation.IsPlaying(Player.attack_anim)) {
			return true;
		}
		
		animation.Play(Player.attack_anim);
		Sword swordScript = this.sword.GetComponent("Sword") as Sword;
		if(swordScript) {
			swordScript.PlaySound();
		}
		
		foreach(DictionaryEntry pair in StartStage.activeMobs) {
			GameObject mob = (GameObject)(pair.Key);
			if(mob && mob.active) {
				Mob01 mobScript = mob.GetComponent<Mob01>();
				mobScript.PlayerWielding(gameObject, this.attackRange, this.power);
			}
		}
		return true;
	}
	
	public void SetPower(int power)
	{
		this.power = power;
	}
	
	public void SetAttackRange(float range)
	{
		this.attackRange = range;
	}
	
	public void SetSword(GameObject sword)
	{
		this.sword = sword;
	}
}
