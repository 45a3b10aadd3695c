using UnityEngine;

/// <summary>
/// A piece of the part list (slot, subtitle or spec title), shown while a part page is open.
/// </summary>
public class SelectionSlot : MonoBehaviour
{
	public enum SelectionType
	{
		Slot,
		SubTitle,
		SpecTitle,
	};
	
	public SelectionType selectionType;
	
	private StartFactory factoryScript;
	
	void Start()
	{
		factoryScript = GameObject.Find("StartFactory").GetComponent("StartFactory") as StartFactory;
	}
	
	void Update()
	{
		guiTexture.enabled = factoryScript.GetFactoryState() == StartFactory.FactoryState.ChooseRobot && factoryScript.GetChooseRobotState() != StartFactory.ChooseRobotState.Undefined;
	}
	
	public SelectionType GetSelectionType() { return selectionType; }
	
	public void SetSubTitleTexture(Texture texture)
	{
		guiTexture.texture = texture;
	}
}
