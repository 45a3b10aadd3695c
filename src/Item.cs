using UnityEngine;

public class Item : MonoBehaviour
{
	public StartStage.BuffType GetBuffType() { return StartStage.BuffType.Undefined; }
	
	public float GetBuffValue() { return 0; }
	
	public float GetBuffTime() { return 0; }
	
	public GameObject GetPlayerBuffEffect() { return null; }
	
	public int GetBuffValue2() { return 0; }
}
