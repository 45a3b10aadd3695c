using UnityEngine;

/// <summary>
/// Brings one mob at a time into the stage: it counts the mob in, shows the spawn effect and holds
/// the mob in Spawning for spawnTime seconds, then lets it go as Spawned.
/// </summary>
public class SpawnPoint : MonoBehaviour
{
	public float spawnTime = 1.0f;
	public GameObject spawnEffect;
	public GameObject mobHandle;
	
	private Mob01 spawning;
	private float useTime;
	
	private void Update()
	{
		if(this.spawning && Time.time >= this.useTime + this.spawnTime) {
			this.spawning.SetState(Mob01.State.Spawned);
			this.spawning = null;
		}
	}
	
	public void Use(GameObject mobPrefab)
	{
		GameObject mob = Spawner.Spawn(mobPrefab, transform.position, transform.rotation) as GameObject;
		++StartStage.mobCount;
		StartStage.AddMob(mob);
		
		this.spawning = mob.GetComponent<Mob01>();
		this.spawning.SetState(Mob01.State.Spawning);
		this.useTime = Time.time;
		if(this.mobHandle) {
			this.spawning.SetMobHandle(this.mobHandle);
			this.mobHandle.active = true;
		}
		Spawner.Spawn(this.spawnEffect, transform.position, transform.rotation);
	}
	
	/// <summary>
	/// True while a mob is still spawning here.
	/// </summary>
	public bool GetStatus()
	{
		return this.spawning;
	}
}
