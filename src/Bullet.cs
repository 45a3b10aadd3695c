using UnityEngine;
using System.Collections;

/// <summary>
/// Flies straight ahead and hits the first mob or boss that comes within range, then goes back to
/// Spawner. With an effectRange it bursts instead and hits every mob in that range.
/// </summary>
public class Bullet : MonoBehaviour
{
	public float speed = 20.0f;
	public float range = 1.5f;
	public float effectRange = 0;
	
	private GameObject player;
	private int power;
	
	private void Update()
	{
		transform.position = transform.position + transform.forward * (this.speed * Time.deltaTime);
		
		foreach(DictionaryEntry pair in StartStage.activeMobs) {
			GameObject mob = (GameObject)(pair.Key);
			// Measured over the ground: the muzzles sit above the mob's feet.
			if(mob && Vector3.SqrMagnitude(transform.position - new Vector3(mob.transform.position.x, transform.position.y, mob.transform.position.z)) < this.range * this.range) {
				// Dying and spawning mobs let the bullet pass.
				Mob01 mobScript = mob.GetComponent<Mob01>();
				if(mobScript.GetState() == Mob01.State.Attacking || mobScript.GetState() == Mob01.State.BeingHit) {
					if(this.effectRange > 0) {
						StartStage.EffectMob(this.player, transform.position, this.effectRange, this.power);
					}
					else {
						mobScript.HitBy(this.player, this.power, RobotSelection.AchMethodType.Gun);
					}
					Spawner.Destroy(gameObject);
					return;
				}
			}
		}
	}
	
	public void SetPlayer(GameObject player)
	{
		this.player = player;
	}
	
	public void SetPower(int power)
	{
		this.power = power;
	}
}
