using UnityEngine;

/// <summary>
/// The right shoulder gun: the same rules as the left one. It is found by its own name, so lookups of
/// "ShoulderGunShooting" by name still find the left one.
/// </summary>
public class ShoulderGunRShooting : ShoulderGunShooting
{
}
