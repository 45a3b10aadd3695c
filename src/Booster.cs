using UnityEngine;

public class Booster : MonoBehaviour
{
	public enum BoosterType
	{
		TypeA,
		TypeB,
		TypeC,
	};
	
	public void SetOwner(GameObject owner) {}
	
	public GameObject GetOwner() { return null; }
}
