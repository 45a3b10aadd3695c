using UnityEngine;

public class DisplayNumbers : MonoBehaviour
{
	public void UpdateNumber(int number) {}
}
