using UnityEngine;

public class Loading : MonoBehaviour
{
	public void SetDisplay(bool display) {}
}
