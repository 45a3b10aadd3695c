using UnityEngine;

public class AchDisplaySlot : MonoBehaviour
{
	public void SetAchDisplay(int id) {}
}
