using UnityEngine;

/// <summary>
/// One cell of the HP bar: full while the player has more lives than its index, else empty.
/// </summary>
public class HpCell : MonoBehaviour
{
	public int index;
	public Texture fullTexture;
	public Texture emptyTexture;
	
	public void UpdateHpCellColor()
	{
		if(Player.lives > this.index) {
			guiTexture.texture = this.fullTexture;
		}
		else {
			guiTexture.texture = this.emptyTexture;
		}
	}
}
