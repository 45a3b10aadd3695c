using UnityEngine;

/// <summary>
/// Draws a number with one child GUITexture per digit, zero-padded to the number of digits;
/// -1 hides every digit.
/// </summary>
public class DisplayNumbers : MonoBehaviour
{
	public Texture[] numberTextures;
	// Most significant digit first.
	public GUITexture[] digits;
	
	public void UpdateNumber(int number)
	{
		int rest = number;
		for (int i = digits.Length - 1; i >= 0; --i) {
			digits[i].enabled = (number >= 0);
			if (number >= 0) {
				digits[i].texture = numberTextures[rest % 10];
				rest /= 10;
			}
		}
	}
}
