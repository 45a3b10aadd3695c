using UnityEngine;

public class BarPoints : MonoBehaviour
{
	public void SetMagnitude(int magnitude) {}
}
