using UnityEngine;

public class Wielding : MonoBehaviour
{
	public void SetCanWield(bool canWield) {}
	
	public bool ManualWield() { return false; }
	
	public void SetPower(int power) {}
	
	public void SetAttackRange(float range) {}
	
	public void SetSword(GameObject sword) {}
}
