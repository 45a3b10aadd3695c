using UnityEngine;

public class ShoulderGunRShooting : MonoBehaviour
{
	public void SetCoolDownMode(ShoulderGunShooting.CoolDownMode mode) {}
	
	public void FireBullet() {}
	
	public void SetSlot(GameObject slot) {}
	
	public void ChangeShoulderGun(GameObject gun) {}
}
