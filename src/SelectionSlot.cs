using UnityEngine;

public class SelectionSlot : MonoBehaviour
{
	public enum SelectionType
	{
		Slot,
		SubTitle,
		SpecTitle,
	};
	
	public SelectionType selectionType;
	
	public SelectionType GetSelectionType() { return selectionType; }
	
	public void SetSubTitleTexture(Texture texture) {}
}
