using UnityEngine;

public class ScrollLabel : MonoBehaviour
{
	public void SetShown(bool shown) {}
}
