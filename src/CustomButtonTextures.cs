using UnityEngine;

public class CustomButtonTextures : MonoBehaviour
{
	protected void ButtonEnabled(bool enabled) {}
	
	protected void Touched(bool touched) {}
	
	protected void PlaySound() {}
}
