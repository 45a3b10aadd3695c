using UnityEngine;

/// <summary>
/// Base of the factory buttons: shows or hides the button's GUITexture and swaps its normal and
/// touched looks. The subclasses declare their own Start and Update, so nothing here runs on them.
/// </summary>
public class CustomButtonTextures : MonoBehaviour
{
	public Texture normalTexture;
	public Texture touchedTexture;
	
	protected void ButtonEnabled(bool enabled)
	{
		if (guiTexture.enabled != enabled) {
			guiTexture.enabled = enabled;
		}
	}
	
	// The look is set again on every call: EquipButton swaps in its own texture in between.
	protected void Touched(bool touched)
	{
		if (touched) {
			guiTexture.texture = touchedTexture;
		}
		else {
			guiTexture.texture = normalTexture;
		}
	}
	
	protected void PlaySound()
	{
		if (audio) {
			audio.Play();
		}
	}
}
