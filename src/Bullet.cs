using UnityEngine;

public class Bullet : MonoBehaviour
{
	public void SetPlayer(GameObject player) {}
	
	public void SetPower(int power) {}
}
