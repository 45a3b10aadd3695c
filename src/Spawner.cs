using UnityEngine;

public static class Spawner
{
	public static Object Spawn(GameObject prefab, Vector3 position, Quaternion rotation) { return null; }
	
	public static void Destroy(GameObject obj) {}
}
