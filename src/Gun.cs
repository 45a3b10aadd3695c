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
	
	[System.Serializable]
	public class GunProperty
	{
		public int power;
		public float freq;
		public GameObject bullet;
		public GameObject bullet_super;
		public int bulletNum;
		public float angle;
	}
	
	public GunProperty gunProperty = new GunProperty();
	
	public GunProperty GetGunProperty() { return gunProperty; }
	
	public void SetGunAttrProperty(RobotSelection.GunAttrProperty attr) {}
}
