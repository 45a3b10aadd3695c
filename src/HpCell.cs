using UnityEngine;

public class HpCell : MonoBehaviour
{
	public void UpdateHpCellColor() {}
}
