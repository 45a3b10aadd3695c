using UnityEngine;

public class FollowTransform : MonoBehaviour
{
	public void SetTarget(Transform target) {}
}
