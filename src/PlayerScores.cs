using UnityEngine;

/// <summary>
/// Shows the money banked so far beside the stage score.
/// </summary>
public class PlayerScores : MonoBehaviour
{
	public void UpdateScore()
	{
		guiText.text = IronSlaysMain.money.ToString();
	}
}
