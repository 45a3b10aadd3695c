using UnityEngine;

public class USDLabel : MonoBehaviour
{
	public void setEnable(bool enabled) {}
	
	public void setLabel(string price) {}
}
