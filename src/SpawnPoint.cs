using UnityEngine;

public class SpawnPoint : MonoBehaviour
{
	public void Use(GameObject mobPrefab) {}
	
	public bool GetStatus() { return false; }
}
