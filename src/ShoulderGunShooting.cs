using UnityEngine;

public class ShoulderGunShooting : MonoBehaviour
{
	public enum CoolDownMode
	{
		Active,
		Full,
	};
	
	public void SetCoolDownMode(CoolDownMode mode) {}
	
	public void FireBullet() {}
	
	public void SetSlot(GameObject slot) {}
	
	public void ChangeShoulderGun(GameObject gun) {}
}
