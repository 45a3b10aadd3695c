using UnityEngine;

public class PlayerScores : MonoBehaviour
{
	public void UpdateScore() {}
}
