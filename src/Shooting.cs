/*
 * Drives the player's main attack from a firing joystick on each frame while the stage is in its
 * Start state. While the stick is held, it first tries a sword swing through Wielding, which is
 * gated by the distance to AutoAim's closest target when AutoAim is present. It fires the gun and
 * any shoulder guns only when no swing happened. Gun stats come from the Gun passed to ChangeGun,
 * so FireBullet depends on ChangeGun having run; the muzzle flash is shown on each shot and hidden
 * about 0.1 s later. Releasing the stick resets AutoAim's target.
 */
using UnityEngine;

public class Shooting : MonoBehaviour {
	
	public GameObject firingStick;
	
	#region other member
	private float lastShotTime = 0;
	
	private GameObject gunFire;
	private float lastFireTime = 0;
	
	private Gun.GunProperty curGunProperty;
	#endregion
	
	Wielding wielding = null;
	ShoulderGunShooting shoulderGunShooting = null;
	ShoulderGunRShooting shoulderGunRShooting = null;
	Player playerScript = null;
	AutoAim autoAimScript = null;
	
	void Start () {
		lastShotTime = 0;
		// Components are looked up by name; missing ones stay null, and most later uses check for
		// that.
		wielding = gameObject.GetComponent("Wielding") as Wielding;
		shoulderGunShooting = gameObject.GetComponent("ShoulderGunShooting") as ShoulderGunShooting;
		shoulderGunRShooting = gameObject.GetComponent("ShoulderGunRShooting") as ShoulderGunRShooting;
		autoAimScript = gameObject.GetComponent("AutoAim") as AutoAim;
		playerScript = gameObject.GetComponent("Player") as Player;
	}
	
	void Update () {
		if (StartStage.stageState != StartStage.StageState.Start)
			return;
		
		// Hides the muzzle flash on the first frame more than 0.1 s after the shot; a shot at 5.00
		// s is hidden after 5.10 s.
		if (gunFire && gunFire.renderer && gunFire.renderer.enabled && lastFireTime + 0.1f < Time.time) {
			gunFire.renderer.enabled = false;
		}
		
		if (GetTouched()) {
			bool isWield = false;
			if (autoAimScript) {
				// Finding the target first makes the distance below refer to the current closest
				// target.
				autoAimScript.FindClosestTarget();
				float range = playerScript.GetSwordAttackRange();
				float sqrDist = autoAimScript.GetSqrMagnitude(transform.position);
				// sqrDist is a squared distance and is compared directly with the attack range value.
				// A negative sqrDist or a range of zero or less skips the sword.
				if (range > 0 && sqrDist >= 0 && sqrDist <= range) {
					if (wielding && wielding.enabled) {
						wielding.SetCanWield(true);
						isWield = wielding.ManualWield();
					}
				}
			}
			else if (wielding && wielding.enabled) {
				isWield = wielding.ManualWield();
			}
			// The gun and shoulder guns fire only when no swing started this frame.
			if (!isWield && enabled) {
				FireBullet();
				if (shoulderGunShooting)
					shoulderGunShooting.FireBullet();
				if (shoulderGunRShooting)
					shoulderGunRShooting.FireBullet();
			}
		}
		else if (autoAimScript) {
			autoAimScript.ResetTarget();
		}
	}
	
	public void ChangeGun(GameObject gun) {
		Gun g = (gun.GetComponent("Gun") as Gun);
		curGunProperty = g.GetGunProperty();
		gunFire = gun.transform.FindChild("Fire").gameObject;
		if (gunFire.renderer) {
			gunFire.renderer.enabled = false;
		}
	}
	
	/// <summary>
	/// Bullet damage is the gun's power plus the player's power; a gun power of 10 and a player
	/// power of 3 give 13.
	/// </summary>
	private void SpawnBullet(GameObject bulletPrefab, Vector3 position, Quaternion rotation) {
		GameObject bulletObject = (GameObject)Spawner.Spawn(bulletPrefab, position, rotation);
		Bullet b = (bulletObject.GetComponent("Bullet") as Bullet);
		b.SetPlayer(gameObject);
		b.SetPower(curGunProperty.power+playerScript.GetPower());
	}
	
	private void FireBullet() {
		// freq is shots per second, so a freq of 4 gives 0.25 s between shots; a freq of 0 makes
		// the float division infinite, and no shot passes the check.
		float reloadTime = (1.0f / curGunProperty.freq);
		if (Time.time > (lastShotTime + reloadTime)) {
			// While the attack animation plays, the shot is skipped without touching lastShotTime,
			// so it can fire on the next frame after the animation ends.
			if (gameObject.animation.IsPlaying(Player.attack_anim))
				return;
			if (gunFire && gunFire.renderer) {
				gunFire.renderer.enabled = true;
				lastFireTime = Time.time;
			}
			Transform gunTip = gameObject.transform.Find("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Neck/Bip001 R Clavicle/Bip001 R UpperArm/Bip001 R Forearm/Bip001 R Hand/GunTip01");
			
			GameObject bullet;
			if (playerScript.GetBuff() == StartStage.BuffType.FirePower)
				bullet = curGunProperty.bullet_super;
			else
				bullet = curGunProperty.bullet;
			
			// The spread runs evenly from -angle/2 to +angle/2 as a yaw about the world up axis,
			// applied on top of the gun tip's rotation. With an angle of 30 and 3 bullets, the
			// offsets are -15, 0 and 15 degrees.
			if (curGunProperty.bulletNum > 1) {
				for (int i = 0; i < curGunProperty.bulletNum; i++) {
					Quaternion offset = Quaternion.identity;
					offset.eulerAngles = new Vector3(0, -0.5f * curGunProperty.angle + curGunProperty.angle / (curGunProperty.bulletNum-1) * i, 0);
					Quaternion spawnRotation = offset * gunTip.rotation;
					SpawnBullet(bullet, gunFire.transform.position, spawnRotation);
				}
			}
			else if (curGunProperty.bulletNum == 1) {
				SpawnBullet(bullet, gunFire.transform.position, gunTip.rotation);
			}
			else {
				// A bulletNum of 0 or less spawns nothing and only logs, but lastShotTime is still
				// updated below.
				Debug.Log("No default bulletNum for " + gunFire.transform.parent.gameObject.name);
			}
			
			lastShotTime = Time.time;
		}
	}
	
	/// <summary>
	/// Returns false when no firing stick is set or it has no Joystick component.
	/// </summary>
	private bool GetTouched() {
		if (firingStick) {
			Joystick s = (Joystick)firingStick.GetComponent("Joystick");
			if (s) {
				return s.IsFingerDown();
			}
			return false;
		}
		else
			return false;
		
	}
	
	private bool GetTouchedBegan() {
		if (firingStick) {
			Joystick s = (Joystick)firingStick.GetComponent("Joystick");
			if (s) {
				return s.GetTouchedBegan();
			}
			return false;
		}
		else
			return false;
	}
	
	/// <summary>
	/// A null argument is ignored, so the previous stick stays in use.
	/// </summary>
	public void SetFiringStick(GameObject fStick) {
		if (fStick) {
			firingStick = fStick;
		}
	}
	
	
}
