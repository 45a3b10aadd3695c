using UnityEngine;

public class RotateLabel : MonoBehaviour
{
	public void SetShown(bool shown) {}
}
