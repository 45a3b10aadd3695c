using UnityEngine;

/// <summary>
/// A pickup (tagged "DropDownItem"): the buff it gives, its values, how long it lasts and the effect
/// the player shows meanwhile.
/// </summary>
public class Item : MonoBehaviour
{
	public StartStage.BuffType buffType = StartStage.BuffType.Undefined;
	public float buffValue;
	public int buffValue2;
	public float buffTime;
	public GameObject playerBuffEffect;
	
	public StartStage.BuffType GetBuffType() { return buffType; }
	
	public float GetBuffValue() { return buffValue; }
	
	public float GetBuffTime() { return buffTime; }
	
	public GameObject GetPlayerBuffEffect() { return playerBuffEffect; }
	
	public int GetBuffValue2() { return buffValue2; }
}
