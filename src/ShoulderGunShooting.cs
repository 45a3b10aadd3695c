using UnityEngine;

/// <summary>
/// Fires the left shoulder gun with the main gun. In Active mode each shot takes coolDownUsage from a
/// gauge that runs from 0 to 100 and refills by coolDownInc a second; a shot needs that much left.
/// Full mode (the CoolDown buff) fires without using the gauge. The slot shows while a shot is ready.
/// </summary>
public class ShoulderGunShooting : MonoBehaviour
{
	public enum CoolDownMode
	{
		Active,
		Full,
	};
	
	private CoolDownMode coolDownMode = CoolDownMode.Active;
	private float coolDown = 100.0f;
	private float lastShotTime;
	private float lastFireTime;
	private GameObject slot;
	private GameObject gunFire;
	private Gun.GunProperty curGunProperty;
	private Player playerScript;
	
	private void Update()
	{
		if(this.curGunProperty == null) {
			return;
		}
		this.coolDown = Mathf.Min(100.0f, this.coolDown + this.curGunProperty.coolDownInc * Time.deltaTime);
		
		if(this.gunFire.renderer && this.gunFire.renderer.enabled && this.lastFireTime + 0.1f < Time.time) {
			this.gunFire.renderer.enabled = false;
		}
		if(this.slot && this.slot.guiTexture) {
			this.slot.guiTexture.enabled = IsReady();
		}
	}
	
	private bool IsReady()
	{
		return this.coolDownMode == CoolDownMode.Full || this.coolDown >= this.curGunProperty.coolDownUsage;
	}
	
	public void SetCoolDownMode(CoolDownMode mode)
	{
		this.coolDownMode = mode;
	}
	
	/// <summary>
	/// Does nothing until ChangeShoulderGun has given it a gun.
	/// </summary>
	public void FireBullet()
	{
		if(this.curGunProperty == null || Time.time <= this.lastShotTime + 1.0f / this.curGunProperty.freq || !IsReady()) {
			return;
		}
		if(this.coolDownMode == CoolDownMode.Active) {
			this.coolDown -= this.curGunProperty.coolDownUsage;
		}
		
		GameObject bullet = this.curGunProperty.bullet;
		if(this.playerScript.GetBuff() == StartStage.BuffType.FirePower) {
			bullet = this.curGunProperty.bullet_super;
		}
		Quaternion aim = this.gunFire.transform.rotation;
		for(int i = 0; i < this.curGunProperty.bulletNum; i++) {
			Quaternion offset = Quaternion.identity;
			if(this.curGunProperty.bulletNum > 1) {
				offset.eulerAngles = new Vector3(0, -0.5f * this.curGunProperty.angle + this.curGunProperty.angle / (this.curGunProperty.bulletNum - 1) * i, 0);
			}
			GameObject bulletObject = (GameObject)Spawner.Spawn(bullet, this.gunFire.transform.position, offset * aim);
			Bullet b = bulletObject.GetComponent("Bullet") as Bullet;
			b.SetPlayer(gameObject);
			b.SetPower(this.curGunProperty.power + this.playerScript.GetPower());
		}
		if(this.gunFire.renderer) {
			this.gunFire.renderer.enabled = true;
		}
		this.lastFireTime = Time.time;
		this.lastShotTime = Time.time;
	}
	
	public void SetSlot(GameObject slot)
	{
		this.slot = slot;
	}
	
	public void ChangeShoulderGun(GameObject gun)
	{
		Gun g = gun.GetComponent("Gun") as Gun;
		this.curGunProperty = g.GetGunProperty();
		this.gunFire = gun.transform.FindChild("GunFire").gameObject;
		this.playerScript = GetComponent("Player") as Player;
	}
}
