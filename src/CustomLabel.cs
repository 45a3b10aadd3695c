using UnityEngine;

public class CustomLabel : MonoBehaviour
{
	protected void LabelEnabled(bool enabled) {}
}
