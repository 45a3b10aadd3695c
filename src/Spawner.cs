using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Pools the objects it spawns. Destroy parks a pooled object inactive, and Spawn hands it out again
/// before making a new one.
/// </summary>
public static class Spawner
{
	private static List<GameObject> pooled = new List<GameObject>();
	private static List<GameObject> prefabs = new List<GameObject>();
	
	public static Object Spawn(GameObject prefab, Vector3 position, Quaternion rotation)
	{
		if(!prefab) {
			return null;
		}
		
		for(int i = pooled.Count - 1; i >= 0; i--) {
			// Objects that went with their scene are dropped from the pool.
			if(!pooled[i]) {
				pooled.RemoveAt(i);
				prefabs.RemoveAt(i);
			}
		}
		
		for(int i = 0; i < pooled.Count; i++) {
			if(prefabs[i] == prefab && !pooled[i].active) {
				GameObject reused = pooled[i];
				reused.transform.position = position;
				reused.transform.rotation = rotation;
				reused.SetActiveRecursively(true);
				reused.SendMessage("OnSpawner", true);
				return reused;
			}
		}
		
		GameObject obj = Object.Instantiate(prefab, position, rotation) as GameObject;
		pooled.Add(obj);
		prefabs.Add(prefab);
		obj.SendMessage("OnSpawner", true);
		return obj;
	}
	
	/// <summary>
	/// Objects that Spawner did not make are destroyed for good.
	/// </summary>
	public static void Destroy(GameObject obj)
	{
		if(pooled.Contains(obj)) {
			obj.SetActiveRecursively(false);
		}
		else {
			Object.Destroy(obj);
		}
	}
}
