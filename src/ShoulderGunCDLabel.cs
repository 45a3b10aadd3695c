/*
 * Keeps a private shoulder-gun cool-down value and mode, with no methods.
 */
using UnityEngine;

public class ShoulderGunCDLabel : MonoBehaviour {
	private float shoulderGunCoolDown;
	
	private ShoulderGunShooting.CoolDownMode shoulderGunCoolDownMode;
}
