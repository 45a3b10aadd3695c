/*
 * Describes a gun part; ShoulderGunShooting keeps the very object that GetGunProperty returns, so
 * a later SetGunAttrProperty call changes the numbers its next shots use.
 */
using UnityEngine;

public class Gun : MonoBehaviour
{
	public enum GunType
	{
		Undefined = 0,
		TypeA = 1,
		TypeB = 2,
		TypeC = 3,
	};
	
	public enum GunDir
	{
		Undefined = 0,
		DirA = 1,
		DirB = 2,
		DirC = 3,
	};
	
	/// <summary>
	/// The bullet prefabs come from the inspector; the numbers come from the part's
	/// GunAttrProperty through SetGunAttrProperty.
	/// </summary>
	[System.Serializable]
	public class GunProperty
	{
		public int power;
		/// <summary>
		/// Shots per second: FireBullet waits 1/freq seconds between shots, so 4 gives 0.25 s.
		/// </summary>
		public float freq;
		public GameObject bullet;
		public GameObject bullet_super;
		public int bulletNum;
		/// <summary>
		/// Spread in degrees across the bullets: 3 bullets at 30 leave at -15, 0 and 15.
		/// </summary>
		public float angle;
		public float coolDownInc;
		public float coolDownUsage;
	}
	
	public GunProperty gunProperty = new GunProperty();
	
	public GunProperty GetGunProperty() { return gunProperty; }
	
	public void SetGunAttrProperty(RobotSelection.GunAttrProperty attr)
	{
		gunProperty.power = attr.power;
		gunProperty.freq = attr.freq;
		gunProperty.bulletNum = attr.bulletNum;
		gunProperty.angle = attr.angle;
		gunProperty.coolDownInc = attr.coolDownInc;
		gunProperty.coolDownUsage = attr.coolDownUsage;
	}
}
