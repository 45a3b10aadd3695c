using UnityEngine;

public class CustomGUITexture : MonoBehaviour
{
	public void SetDefaultInset(Rect inset) {}
	
	public void Resize() {}
}
