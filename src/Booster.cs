using UnityEngine;

/// <summary>
/// Its collider sits on a child tagged "Booster"; a mob touching it hurts the owner.
/// </summary>
public class Booster : MonoBehaviour
{
	public enum BoosterType
	{
		TypeA,
		TypeB,
		TypeC,
	};
	
	private GameObject owner;
	
	public void SetOwner(GameObject owner)
	{
		this.owner = owner;
	}
	
	public GameObject GetOwner()
	{
		return this.owner;
	}
}
