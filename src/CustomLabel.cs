using UnityEngine;

/// <summary>
/// Base of the factory labels, each shown only in its own factory state.
/// </summary>
public class CustomLabel : MonoBehaviour
{
	protected void LabelEnabled(bool enabled)
	{
		if (guiTexture.enabled != enabled) {
			guiTexture.enabled = enabled;
		}
	}
}
