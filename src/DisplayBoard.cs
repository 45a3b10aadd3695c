using UnityEngine;

public class DisplayBoard : MonoBehaviour
{
	public void SetAchItem(Texture icon, Texture desc) {}
}
